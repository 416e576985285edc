/*
 * Serializable list of sector models, filled in the inspector for the test component.
 */
using System;
using System.Collections.Generic;

namespace UI.FortuneWheelUI
{
    [Serializable]
    public class FortuneWheelModel
    {
        public List<FortuneWheelElement> Elements;
    }
}
