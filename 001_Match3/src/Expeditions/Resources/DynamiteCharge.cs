/*
 * Serializable pair of an expedition resource and a float percent; EEMapResources keeps a list of
 * these as its dynamite charges.
 */
using LoadableContent.Expeditions.Resources;

namespace Expeditions.Resources
{
    [System.Serializable]
    public class DynamiteCharge
    {
        public ExpeditionResource Resource;
        public float Percent;

        public DynamiteCharge(ExpeditionResource resource, float percent)
        {
            this.Resource = resource;
            this.Percent = percent;
        }
    }
}
