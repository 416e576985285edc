/*
 * Flies a level task goal object from a grid cell to the task's icon in the main UI and applies
 * the task amount when it lands. The logic process's duration grows with the grid distance from
 * the point (-3, -3). On entry it tells the task that the amount will change by delta after the
 * animation, and it applies that change on exit. The visual process moves the object along a
 * Bezier curve while fading, unrotating and scaling it by curves, then returns it to the cache and
 * refreshes the task progress in the UI.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class Penguin_FlyAfterIdle_LogicProcess : LogicProcessBase
    {
        private readonly LevelTaskProgressBase _task;
        private readonly IPoint _pos;
        private readonly ReusableFxGoal _flyObject;
        private readonly int _delta;
        private readonly string _soundToPlayOnArrive;

        public Penguin_FlyAfterIdle_LogicProcess(LevelTaskProgressBase task, IPoint pos, ReusableFxGoal flyObject, int delta, string soundToPlayOnArrive = null)
        {
            _task = task;
            _pos = pos;
            _flyObject = flyObject;
            _delta = delta;
            _soundToPlayOnArrive = soundToPlayOnArrive;
            // The timer is the distance divided by 15, so a distance of 6 gives 0.4.
            var dist = IPoint.Distance(pos, new IPoint(-3, -3));
            SetTimer(dist / 15f);
        }

        protected override void DoOnEnter()
        {
            _task.AmountWillBeChangedAfterAnim(_delta);
        }

        protected override void DoOnExit()
        {
            _task.AmountChanged(_delta);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new Penguin_FlyAfterIdle_VisualProcess(_task, _pos, _flyObject, _soundToPlayOnArrive, ProcessTimer.Duration);
        }
    }

    public class Penguin_FlyAfterIdle_VisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI _mainUi;
        private GameObject _flyGo;
        private readonly LevelTaskProgressBase _task;
        private readonly Vector2 _startPos;
        private readonly ReusableFxGoal _flyObject;
        private readonly Vector2 _endPos;
        private readonly string _soundToPlayOnArrive;
        private readonly BezierHelper bezier;
        private CanvasGroup _elementCanvasGroup;
        private Vector3 _startRot;
        private Vector3 _endRot;

        private bool _arriveSoundPlayed;

        public Penguin_FlyAfterIdle_VisualProcess(LevelTaskProgressBase task, IPoint startPos, ReusableFxGoal flyObject, string soundToPlayOnArrive, int duration) : base(duration)
        {
            _task = task;
            _mainUi = UiManager.GetUI<Match3MainUI>(false);
            _flyObject = flyObject;
            _soundToPlayOnArrive = soundToPlayOnArrive;

            // The cell's world position is projected through the main camera to the screen and
            // back through the UI camera, so the object starts over the cell in UI space.
            var startPosInWorld = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0);
            var screenPos = Camera.main.WorldToScreenPoint(startPosInWorld);
            _startPos = _mainUi.camera.ScreenToWorldPoint(screenPos);
            _endPos = _mainUi.GetTaskIconPosition(_task);

            // Any point left of the main camera's view (viewport x below 0) has its x moved to the
            // world x at 10 percent of the viewport width; BezierHelper receives this function as
            // its last argument.
            var offsetLeft = new System.Func<Vector3, Vector3>(v =>
            {
                var ret = v;
                if (Camera.main.WorldToViewportPoint(v).x < 0f)
                {
                    ret.x = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0f, 0f)).x;
                }

                return ret;
            });

            bezier = new BezierHelper(_startPos, _endPos, 0.3f, 0.9f, false, offsetLeft);
        }

        protected override void DoOnEnter()
        {
            _flyObject.transform.SetParent(_mainUi.transform);
            _flyObject.transform.localScale = UnityEngine.Vector3.one;
            _flyObject.transform.position = _startPos;
            _flyObject.PlayIdle();
            _elementCanvasGroup = _flyObject.GetComponent<CanvasGroup>();

            // The rotation is animated from the object's current angles back to zero over the
            // flight.
            _startRot = _flyObject.transform.localRotation.eulerAngles;
            _endRot = Vector3.zero;
        }

        public override void OnUpdate()
        {
            // Position, rotation and scale follow the eased value p, while alpha follows raw
            // Progress, so the fade is timed apart from the easing of the path.
            float p = Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(Progress);

            _flyObject.transform.position = bezier.GetPos(p);
            _elementCanvasGroup.alpha = Constants.Instance.LevelTask_FlyElement_Alpha.Evaluate(Progress);
            _flyObject.transform.localRotation = UnityEngine.Quaternion.Euler(Vector3.Lerp(_startRot, _endRot, p));
            _flyObject.transform.localScale = Vector3.one * Constants.Instance.PenguinFlyScale.Evaluate(p);

        }

        public override void OnExit()
        {
            // Scale is reset before the object goes back to the cache, so a reused instance starts
            // at unit scale.
            _flyObject.transform.localScale = UnityEngine.Vector3.one;
            _flyObject.ReturnToCache();
            _mainUi.UpdateTaskProgress(_task, true);
        }
    }
}
