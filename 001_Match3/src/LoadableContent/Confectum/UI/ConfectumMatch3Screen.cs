/*
 * Builds injection descriptors that point a module injector at prefabs in a Confectum template's
 * folder, and defines a window that hosts the injected ConfectumModule. The window asks the model
 * for its injection. It wires the module's active state so that its action calls the caller's
 * callback and its finish closes the window. Ordinary Close calls are ignored until that finish
 * fires. Anchor and lerp queries read the injected module.
 */
using System;
using Weldavo.Core.Helpers;
using Weldavo.Sequencer.Abstract.TransformLerp;
using UI;
using UI.Components.Module;
using UnityEngine;

namespace LoadableContent.Confectum.UI
{
    public class ConfectumInjection : ModuleInjection
    {
        public readonly ConfectumModel Model;

        /// <summary>
        /// The prefab path is built from the model's TemplateID and the prefab name, and model.ID
        /// is passed to the base alongside the root id.
        /// </summary>
        protected ConfectumInjection(ConfectumModel model, string prefab, string rootID, int order = int.MaxValue) : base(
            $"Assets/Events/Confectum/{model.TemplateID}/Prefabs/Inject/{prefab}.prefab", rootID, model.ID, order)
        {
            Model = model;
        }
    }

    public class ConfectumWidgetInjection : ConfectumInjection
    {
        /// <summary>
        /// Widgets pass an explicit order of 3, while the other injections keep the int.MaxValue
        /// default.
        /// </summary>
        public ConfectumWidgetInjection(ConfectumModel model, string prefab, string rootID) : base(model, prefab, rootID, 3)
        {
        }
    }
    
    public class ConfectumModuleInjection : ConfectumInjection
    {
        public readonly string Animation;
        public readonly bool Tooltip;

        public ConfectumModuleInjection(ConfectumModel model, string prefab, string rootID, string animation, bool tooltip) : base(model, prefab,
            rootID)
        {
            Animation = animation;
            Tooltip = tooltip;
        }
    }

    public class ConfectumWarningInjection : ConfectumInjection
    {
        public ConfectumWarningInjection(ConfectumModel model, string prefab, string rootID) : base(model, prefab, rootID)
        {
        }
    }
    
    public class ConfectumMatch3Screen : WindowUIBase
    {
        public UIModuleInjector ModuleInjector;

        private ConfectumModel _model;
        private ConfectumModule _module;
        private bool _close;

        public WindowUIBase Initialize(ConfectumModel model, Action onAction)
        {
            Initialize();
            
            _model = model;
            _close = false;
            
            // _module is set only inside this callback. If the injected module is not a
            // ConfectumModule, no handlers are wired and _close is never set.
            ModuleInjector.Inject(
                this.GameSession,
                _model.GetInjection(this), module =>
                {
                    _module = module as ConfectumModule;
                    if (_module != null)
                    {
                        _module.Active.OnActionHandler = onAction;
                        // The module's finish is the only path here that sets _close, which
                        // unlocks Close.
                        _module.Active.OnFinishHandler = () =>
                        {
                            _close = true;
                            InstantClose();
                        };
                    }
                });

            return this;
        }
        
        
        /// <summary>
        /// Needs the injection callback to have run first, because _module is null before that.
        /// </summary>
        public Vector3 GetAnchorPosition()
        {
            return _module.GetAnchorPosition();
        }

        public TransformLerpSettings GetLerpSettings()
        {
            return _module.LerpSettings;
        }

        public override void Close()
        {
            // Close requests do nothing until the module's finish handler has set _close.
            if (_close)
            {
                InstantClose();
            }
        }
    }
}
