/*
 * Carries two flags for CryptexModule.Initialize: Info shows the info button, and Animate starts
 * the progress bar one point behind.
 */
namespace LoadableContent.Cryptex.UI
{
    public class CryptexModuleInjection : CryptexInjection
    {
        public readonly bool Info;
        public readonly bool Animate;

        public CryptexModuleInjection(CryptexModel model, string prefab, string rootID, bool info, bool animate)
            : base(model, prefab, rootID)
        {
            Info = info;
            Animate = animate;
        }
    }
}
