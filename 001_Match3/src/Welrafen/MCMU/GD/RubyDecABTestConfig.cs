namespace Welrafen.MCMU.GD
{
    /// <summary>The "Crystals_dec_2018" test: how many crystals a new player starts with.</summary>
    public class RubyDecABTestConfig : IABTestConfig
    {
        public string initialRubyCount;
    }
}
