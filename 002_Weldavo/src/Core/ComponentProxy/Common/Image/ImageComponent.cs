namespace Weldavo.Core.ComponentProxy.Common.Image
{
    /// <summary>The image of a proxied prefab (MainComponent).</summary>
    public class ImageComponent : StadardComponent<UnityEngine.UI.Image, ComponentProxyBase>
    {
    }
}
