namespace Requirements
{
    // How the measured value is compared with the requirement's value.
    public enum Operator
    {
        EQ,
        LE,
        LT,
        GE,
        GT,
    }
}
