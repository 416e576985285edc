namespace Match3
{
    // значения как в Common: -1 — фишка без цвета
    public enum ChipColor
    {
        NONE = -1,
        BLUE = 0,
        YELLOW = 1,
        GREEN = 2,
        ORANGE = 3,
        RED = 4,
        PURPLE = 5,
        DARKBLUE = 6,
        Transparent = 7,
    }
}
