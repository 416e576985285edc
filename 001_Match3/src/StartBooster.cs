using Welrafen.MCMU.GD;

// стартовый бустер, выбранный перед уровнем; Free — берётся из бесплатных (transient_) запасов
public class StartBooster
{
    public readonly StartBoosterType Type;
    public readonly bool Free;

    public StartBooster(StartBoosterType type, bool free)
    {
        Type = type;
        Free = free;
    }
}
