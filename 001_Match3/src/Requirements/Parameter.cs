namespace Requirements
{
    // What a requirement measures: the player's payments over the evaluation period.
    public enum Parameter
    {
        PaymentPeriodSUM,
        PaymentPeriodCNT,
        PaymentPeriodAVG,
        PaymentPeriodMAX,
    }
}
