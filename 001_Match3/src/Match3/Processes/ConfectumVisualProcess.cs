/*
 * Visual half of the Confectum process. On entry it asks the UI manager to create the event's
 * match-3 screen, then initializes that screen with the model and the completion callback and
 * shows it instantly. Update and exit do nothing, so the process ends by its timer or through that
 * callback.
 */
using LoadableContent;
using LoadableContent.Confectum;
using LoadableContent.Confectum.UI;
using Utils;
using UnityEngine;

namespace Match3.Processes
{
    public class ConfectumVisualProcess : VisualProcessBase
    {
        private readonly GameSession _session;
        private readonly ConfectumModel _model;
        private readonly System.Action _onComplete;
        
        public ConfectumVisualProcess(GameSession session, ConfectumModel model, int frames, System.Action onComplete) : base(frames)
        {
            _session = session;
            _model = model;
            _onComplete = onComplete;
        }

        protected override void DoOnEnter()
        {
            // The prefab path is built from a folder named after the model's template ID plus the
            // .prefab extension, so each template supplies its own screen.
            UiManager.CreateUI<ConfectumMatch3Screen>(_session, UIPath.FromReplacedPath<ConfectumMatch3Screen>(
                $"Assets/Events/Confectum/{_model.TemplateID}/Prefabs/UI/",
                ".prefab"), screen =>
            {
                screen.Initialize(_model, _onComplete);
                screen.InstantShow();
            });
        }

        public override void OnUpdate()
        {
            
        }

        public override void OnExit()
        {
            
        }
    }
}
