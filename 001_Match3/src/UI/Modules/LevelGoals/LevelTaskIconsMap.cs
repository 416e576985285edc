using Match3;

namespace UI.Modules.LevelGoals
{
    /// <summary>
    /// The icon of a level task, named as the match-3 tasks name theirs (<see cref="TaskIconType"/>): removing a colour
    /// or a bonus has one icon per colour or bonus kind; the sprite of that name is taken from the goal view's atlas.
    /// </summary>
    public static class LevelTaskIconsMap
    {
        public static string GetIconId(LevelTaskType type, BonusType bonusType, ChipColor color)
        {
            switch (type)
            {
                case LevelTaskType.REMOVE_COLOR:
                    return "REMOVE_COLOR_" + color;
                case LevelTaskType.REMOVE_BONUS:
                    return bonusType == BonusType.NONE || bonusType == BonusType.ANY
                        ? TaskIconType.REMOVE_BONUS_ANY.ToString()
                        : "REMOVE_BONUS_" + bonusType;
                default:
                    return type.ToString();
            }
        }
    }
}
