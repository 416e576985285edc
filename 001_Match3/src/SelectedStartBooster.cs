/*
 * Pairs a chosen start booster type with whether it is free.
 */
using Welrafen.MCMU.GD;

public class SelectedStartBooster
{
    public StartBoosterType type;
    public bool isFree;

    public SelectedStartBooster(StartBoosterType type, bool isFree)
    {
        this.type = type;
        this.isFree = isFree;
    }
}
