/*
 * Adds a Cryptex object reference to the button component and declares a component proxy for that
 * button type.
 */
using Weldavo.Core.ComponentProxy.Common.Buttons;
using UnityEngine;

namespace UI.TownMainUI
{
    public class PlayButtonComponent : ButtonComponent
    {
        public GameObject Cryptex;
    }

    public class PlayButtonComponentProxy : ButtonComponentProxyBase<PlayButtonComponent>
    {
    }
}
