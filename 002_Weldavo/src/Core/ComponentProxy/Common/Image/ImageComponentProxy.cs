/*
 * Proxy typed to ImageComponent, taking all of its behaviour from the generic ComponentProxy base.
 */
namespace Weldavo.Core.ComponentProxy.Common.Image
{
    internal class ImageComponentProxy : ComponentProxy<ImageComponent>
    {
    }
}
