/*
 * Proxy typed to HouseComponent, taking all of its behaviour from the generic ComponentProxy base.
 */
namespace Weldavo.Core.ComponentProxy.Common.House
{
    public class HouseComponentProxy : ComponentProxy<HouseComponent>
    {
    }
}
