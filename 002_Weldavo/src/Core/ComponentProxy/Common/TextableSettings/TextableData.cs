/*
 * Holds serializable text-size settings that can be copied from an ITextable with Read and pushed
 * back with Apply. Each setting group derives from Container, whose Enabled flag gates Apply
 * unless force is passed.
 */
using System;
using UnityEngine;
using Weldavo.Core.ComponentProxy.Common.Text;

namespace Weldavo.Core.ComponentProxy.Common.TextableSettings
{
    [Serializable]
    public class TextableData
    {
        /// <summary>
        /// Defaults are size 14 and auto-size off with an 8 to 24 range; Enabled starts false, so
        /// these apply only when forced or enabled.
        /// </summary>
        public FontSize FontSizeModifier = new FontSize()
        {
            Size = 14,
            SizeMin = 8,
            SizeMax = 24,
            AutoSize = false
        };

        public void Apply(ITextable textable, bool force = false)
        {
            FontSizeModifier.TryApply(textable,force);
        }

        public void Read(ITextable textable)
        {
            FontSizeModifier.Read(textable);
        }

        [Serializable]
        public class FontSize : Container
        {
            public float Size;
            public float SizeMin;
            public float SizeMax;
            public bool AutoSize;

            public override void Apply(ITextable textable)
            {
                // Sets the size first, then the limits and the auto-size flag.
                textable.fontSize = Size;
                textable.fontSizeMin = SizeMin;
                textable.fontSizeMax = SizeMax;
                textable.enableAutoSizing = AutoSize;
            }

            public override void Read(ITextable textable)
            {
                // Read copies the values but leaves Enabled unchanged.
                Size = textable.fontSize;
                SizeMin = textable.fontSizeMin;
                SizeMax = textable.fontSizeMax;
                AutoSize = textable.enableAutoSizing;
            }
        }

        [Serializable]
        public abstract class Container
        {
            public bool Enabled;

            public abstract void Apply(ITextable textable);

            public abstract void Read(ITextable textable);

            public void TryApply(ITextable textable, bool force = false)
            {
                // Example: with Enabled false and force false it returns at once; with force true
                // all four values are written regardless.
                if (!Enabled && !force)
                {
                    return;
                }

                Apply(textable);
            }
        }
    }
}
