/*
 * Holds the logic and visual process pairs used by the match-3 process system. Each logic process
 * sets its length with SetTimer, changes game state in DoOnEnter or DoOnExit, and builds its
 * visual in CreateVisualProcess from ProcessTimer.Duration, or returns null when nothing is drawn.
 * Level-task collection processes register a pending amount with AmountWillBeChangedAfterAnim on
 * enter and commit it with AmountChanged on exit, while their visuals fly an object to the task
 * icon and refresh the task UI when they end. The remaining processes check for win, defeat,
 * reshuffle and dough creation, or animate charges flying to the accumulated bomb and to charging
 * mechanisms.
 */
using UnityEngine;

namespace Match3 {
	/// <summary>
	/// Immediate process with no visual that only asks the hint manager to show a hint.
	/// </summary>
	public class CalculateHint_LogicProcess : ImmidiateProcessBase
	{
		protected override void DoOnEnter()
		{
			M3Core.Instance.HintManager.ShowHint();
		}

		protected override VisualProcessBase CreateVisualProcess()
		{
			return null;
		}
	}
	
	/// <summary>
	/// Changes a level task by delta with no flight: the pending change is registered on enter,
	/// committed on exit, and shown by the visual's UI refresh.
	/// </summary>
	public class ChangeLevelTaskValue_Immidiate_LogicProcess : ImmidiateProcessBase {
		private readonly int _delta;
		private readonly LevelTaskProgressBase _task;

		public ChangeLevelTaskValue_Immidiate_LogicProcess(LevelTaskProgressBase task, int delta) {
			_task = task;
			_delta = delta;
		}

		protected override void DoOnEnter() {
			_task.AmountWillBeChangedAfterAnim(_delta);
		}

		protected override void DoOnExit()
		{
			_task.AmountChanged(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			// The visual's duration is the logic timer plus one, so when both start together it
			// ends after the logic timer does.
			return new ChangeLevelTaskValue_Immidiate_VisualProcess(_task, ProcessTimer.Duration + 1);
		}

	}

	public class ChangeLevelTaskValue_Immidiate_VisualProcess : VisualProcessBase {
		private readonly LevelTaskProgressBase _task;
		private readonly Match3MainUI _mainUi;

		public ChangeLevelTaskValue_Immidiate_VisualProcess(LevelTaskProgressBase task, int duration) : base(duration) {
			_task = task;
			_mainUi = UiManager.GetUI<Match3MainUI>();
		}

		protected override void DoOnEnter() {
		}

		public override void OnUpdate() {
		}

		/// <summary>
		/// Nothing is animated; the task display is redrawn once, when the visual ends.
		/// </summary>
		public override void OnExit() {
			_mainUi.UpdateTaskProgress(_task, true);
		}
	}

	public class ChargeAccumulatedBombFly_LogicProcess : LogicProcessBase {
		private readonly IPoint _pos;
		private readonly int _delta;

		public ChargeAccumulatedBombFly_LogicProcess(IPoint pos, int delta) {
			_pos = pos;
			_delta = delta;
			// Timer grows with grid distance from the fixed point (-2, 12): a distance of 5 gives
			// SetTimer(0.5).
			var dist = IPoint.Distance(pos, new IPoint(-2, 12));
			SetTimer(dist / 10f);
		}

		protected override void DoOnEnter() {
		}

		protected override void DoOnExit()
		{
			// The bomb is charged only when the logic timer runs out, not when the flight starts.
			M3Core.Instance.OnGridStableManagers.AccumulatedBombManager.Charge(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			// Extra frames for 0.8 are added to the visual so it outlasts the logic timer; the
			// flight uses the earlier part and the extra frames hold the effect at the icon.
			var additionalFrames = FrameManager.TimeToFrames(0.8f);
			return new ChargeAccumulatedBombFly_VisualProcess(_pos, additionalFrames, ProcessTimer.Duration + additionalFrames);
		}
	}


	public class ChargeAccumulatedBombFly_VisualProcess : VisualProcessBase {
		private readonly Match3MainUI _mainUi;
		private GameObject _flyGo;
		private Vector3 _startPos;
		private Vector3 _endPos;
		private readonly BezierHelper bezier;
		private readonly int _additionalFrames;
		private bool chargeEffectPlayed;

		/// <summary>
		/// The grid start is projected through the main camera to the screen and back into the
		/// effects camera's world; the end takes the bomb icon from the UI camera through the same
		/// effects-camera step. The bezier bends to a side picked from M3Core's random source.
		/// </summary>
		public ChargeAccumulatedBombFly_VisualProcess(IPoint startPos, int additionalFrames, int duration) : base(duration) {
			_mainUi = UiManager.GetUI<Match3MainUI>();
			_additionalFrames = additionalFrames;

			var worldPosFrom = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0);
			var screenPos = Camera.main.WorldToScreenPoint(worldPosFrom);
			// ScreenToWorldPoint treats z as distance from the camera, so both points are placed
			// 10 units in front of the effects camera.
			screenPos.z = 10;
			_startPos = _mainUi.effectsCamera.ScreenToWorldPoint(screenPos);

			var screenPosEnd = _mainUi.camera.WorldToScreenPoint(_mainUi.GetAccumulatedBombIconPosition());
			screenPosEnd.z = 10;
			_endPos = _mainUi.effectsCamera.ScreenToWorldPoint(screenPosEnd);

			var random = M3Core.Instance.Random.NextDouble() > 0.5;
			bezier = new BezierHelper(_startPos, _endPos, 0.2f, 0.1f, random);
		}

		protected override void DoOnEnter() {
			_flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(Utils.Constants.AccumulatedBombChargeFlyFx);
			_flyGo.transform.SetParent(_mainUi.effectsCamera.transform);
			_flyGo.transform.localScale = Vector3.one * M3Core.Instance._mainUi.CanvasScale;
			_flyGo.transform.position = _startPos;
			_flyGo.GetComponent<ReusableFxBase>().Play(1);
		}

		public override void OnUpdate() {
			// Share of the visual spent flying: with Duration 60 and 20 extra frames it is 40/60 ≈
			// 0.67, so Progress 0.33 maps to bezier position 0.5 and anything past 0.67 holds the
			// end point.
			var stableProgress = (float) (Duration - _additionalFrames) / Duration;
			if (Progress < stableProgress) {
				var bezierProgress = Progress / stableProgress;
				_flyGo.transform.position = bezier.GetPos(bezierProgress);
			} else {
				_flyGo.transform.position = bezier.GetPos(1);
				// The flag makes the task refresh and glow run once, on the first update after
				// arrival; the double glow plays when the manager already reports the bomb as
				// charged.
				if (!chargeEffectPlayed) {
					chargeEffectPlayed = true;
					_mainUi.UpdateAllTasksProgress();
					if (M3Core.Instance.OnGridStableManagers.AccumulatedBombManager.IsCharged()) {
						_mainUi.PlayAccumulatedBombDoubleGlow();
					} else {
						_mainUi.PlayAccumulatedBombGlow();
					}
				}
			}
		}

		public override void OnExit() {
			_flyGo.GetComponent<ReusableObject>().ReturnToCache();
		}
	}

	/// <summary>
	/// Fixed 0.5 timer that changes no game state itself; its visual only fills the bomb progress
	/// bar by delta.
	/// </summary>
	public class ChargeAccumulatedBomb_LogicProcess : LogicProcessBase {
		private readonly int _delta;

		public ChargeAccumulatedBomb_LogicProcess(int delta) {
			_delta = delta;
			SetTimer(0.5f);
		}

		protected override void DoOnEnter() {
		}

		protected override void DoOnExit() {
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new ChargeAccumulatedBomb_VisualProcess(_delta, ProcessTimer.Duration);
		}
	}


	public class ChargeAccumulatedBomb_VisualProcess : VisualProcessBase {
		private readonly Match3MainUI _mainUi;
		private readonly int _delta;
		private int _addedDelta;

		public ChargeAccumulatedBomb_VisualProcess(int delta, int duration) : base(duration) {
			_mainUi = UiManager.GetUI<Match3MainUI>();
			_delta = delta;
			_addedDelta = 0;
		}

		protected override void DoOnEnter() {
		}

		public override void OnUpdate() {
			// The bar is fed in whole steps: percent is the ceiling of the interpolated delta and
			// only the rise since the last update is sent, divided by 100. With delta 30 and
			// Progress 0.5, percent is 15; if 10 was already added, 0.05 is added now.
			var percent = Mathf.CeilToInt(Mathf.Lerp(0, _delta, Progress));
			var toShow = percent - _addedDelta;
			_mainUi.AddAccumulatedBombProgress(toShow / 100f);
			_addedDelta = percent;
		}

		public override void OnExit() {
			// Sends whatever part of delta the updates did not reach, so the total added is
			// exactly delta / 100 even if the last update came before Progress 1.
			var diff = _delta - _addedDelta;
			_mainUi.AddAccumulatedBombProgress(diff / 100f);
		}
	}

	/// <summary>
	/// Timer is grid distance from the start cell to the mechanism divided by 10; the mechanism's
	/// delta is set to 1 only when it expires.
	/// </summary>
	public class ChargeMechanism_LogicProcess : LogicProcessBase {
		private readonly IPoint _startPos;
		private readonly ChargingMechanism _chargingMechanism;

		public ChargeMechanism_LogicProcess(IPoint startPos, ChargingMechanism mechanism) {
			_startPos = startPos;
			_chargingMechanism = mechanism;
			var dist = IPoint.Distance(_startPos, mechanism.Pos);
			SetTimer(dist / 10f);
		}

		protected override void DoOnEnter() {
		}

		protected override void DoOnExit()
		{
			_chargingMechanism.SetDelta(1);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new ChargeMechanism_VisualProcess(_startPos, _chargingMechanism, ProcessTimer.Duration);
		}
	}

	public class ChargeMechanism_VisualProcess : VisualProcessBase {
		private GameObject _flyGo;
		private readonly Match3MainUI _mainUi;
		private readonly Vector2 _startPos;
		private readonly string _flyPrefab;
		private readonly Vector2 _endPos;
		private readonly ChargingMechanism _mechanism;
		private CanvasGroup _elementCanvasGroup;

		/// <summary>
		/// Both end points go from grid through the main camera to screen and then into the UI
		/// camera's world, because the fly object is parented under the UI.
		/// </summary>
		public ChargeMechanism_VisualProcess(IPoint startPos, ChargingMechanism mechanism, int duration) : base(duration) {
			_mainUi = UiManager.GetUI<Match3MainUI>();

			var worldPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0);
			var screenPos = Camera.main.WorldToScreenPoint(worldPos);
			_startPos = _mainUi.camera.ScreenToWorldPoint(screenPos);


			var worldPosEnd = Match3Utils.GridToWorld(mechanism.Pos.X, mechanism.Pos.Y, 0);
			var screenPosEnd = Camera.main.WorldToScreenPoint(worldPosEnd);
			_endPos = _mainUi.camera.ScreenToWorldPoint(screenPosEnd);
			_flyPrefab = mechanism.GetFlyPrefabName();
			_mechanism = mechanism;
		}

		protected override void DoOnEnter() {
			_flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(_flyPrefab);
			_flyGo.transform.SetParent(_mainUi.transform);
			_flyGo.transform.localScale = Vector3.one;
			_flyGo.transform.position = _startPos;
			_flyGo.GetComponent<ReusableFxBase>().Play(1);
			_elementCanvasGroup = _flyGo.GetComponent<CanvasGroup>();
		}

		public override void OnUpdate() {
			// Position easing and alpha come from shared constant curves sampled at Progress, the
			// same curves the level-task fly visuals use.
			var speed = Utils.Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(Progress);
			_flyGo.transform.position = Vector2.Lerp(_startPos, _endPos, speed);
			_elementCanvasGroup.alpha = Utils.Constants.Instance.LevelTask_FlyElement_Alpha.Evaluate(Progress);
		}

		public override void OnExit() {
			_flyGo.GetComponent<ReusableObject>().ReturnToCache();
			_mainUi.UpdateAllTasksProgress();
			// After the fly object returns to the pool, the task UI and the mechanism's linked
			// view are brought up to date.
			_mechanism.GameObject.GetComponent<MechanismLinker>().Actualize(_mechanism);
		}
	}

	public class CheckDefeatProcess : ImmidiateProcessBase {

		protected override void DoOnEnter() {
			// Out of turns counts as defeat only if the tasks are neither complete nor going to be
			// complete once pending animations commit. A bomb explosion needs only incomplete
			// tasks. If both cases hold, NO_TURNS is reported because it is tested first.
			if (M3Core.Instance.TurnsManager.Turns <= 0 && !M3Core.Instance.LevelTasksProgress.IsComplete() &&
			    !M3Core.Instance.LevelTasksProgress.WillBeCompletedAfterAnim()) {
				M3Core.Instance.OnPreDefeat(DefeatReason.NO_TURNS);
			} else if (M3Core.Instance.TimeBombManager.HasExploded() && !M3Core.Instance.LevelTasksProgress.IsComplete()) {
				M3Core.Instance.OnPreDefeat(DefeatReason.BOMB_EXPLODE);
			}
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return null;
		}
	}

	public class CheckDoughSpawn_LogicProcess : ImmidiateProcessBase {

		/// <summary>
		/// Has an empty body.
		/// </summary>
		public void Break() { }

		protected override void DoOnEnter() {
			// Removal runs even for a force-completed check, so a finished check does not stay in
			// the manager's list; only a normal run creates dough.
			M3Core.Instance.OnGridStableManagers.DoughManager.checkProcesses.Remove(this);
			if (!IsForceCompleted) {
				M3Core.Instance.OnGridStableManagers.DoughManager.DoCreate();
			}
		}

		protected override void DoOnExit() {
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return null;
		}
	}
	
	public class CheckLoweredIngredient_LogicProcess : LogicProcessBase {
		private readonly ChipModelIngredient _targetChip;
		private readonly IPoint _targetChipPos;
		private readonly bool _isExitPos;

		public CheckLoweredIngredient_LogicProcess(ChipModelIngredient targetChip) {
			_targetChip = targetChip;
			_targetChipPos = targetChip.rootChip.Pos;
			// Whether the ingredient is on an exit is decided once, from its position at
			// construction, and later moves do not change it.
			_isExitPos = M3Core.Instance.LowerIngredientManager.IngredientExitExists(_targetChipPos);
			SetTimer(0.1f);
		}

		protected override void DoOnEnter() {
			if (_targetChip == null) {
				return;
			}
			if (_isExitPos) {
				// An ingredient on an exit is held in the Freezed state while the 0.1 timer runs;
				// the matching Remove is in DoOnExit.
				_targetChip.rootChip.States.Freezed.Add();
			}
		}

		protected override void DoOnExit() {
			// Nothing is done when the root chip no longer has a top model.
			if (_targetChip == null || _targetChip.rootChip.TopModel == null) {
				return;
			}
			if (_isExitPos) {
				_targetChip.rootChip.States.Freezed.Remove();
			}
			// A chip still swapping gets a fresh check instead of being destroyed mid-swap;
			// otherwise an ingredient on an exit is destroyed through
			// DestroyChipModel_LogicProcess. FallFlag is raised on every path that gets this far.
			if (_targetChip.rootChip.States.Swaping.Exists()) {
				M3Core.Instance.ProcessManager.StartLogicProcess(new CheckLoweredIngredient_LogicProcess(_targetChip));
			} else if (_isExitPos) {
				_targetChip.OnDestroy();
				M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(_targetChip, null));
			}
			M3Core.Instance.FallManager.FallFlag = true;
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return null;
		}
	}
	
	public class CheckNeedReshuffle_LogicProcess : ImmidiateProcessBase {

		protected override void DoOnEnter() {
			// A Reshuffle_LogicProcess is queued as the successor only when
			// ReshuffleHelper.NeedReshuffle returns true.
			if (ReshuffleHelper.NeedReshuffle()) {
				AddSuccessiveProcess(new Reshuffle_LogicProcess());
			}
		}

		protected override void DoOnExit() {
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return null;
		}
	}

	public class CheckWinProcess : ImmidiateProcessBase {

		protected override void DoOnEnter() {
			// Unlike the defeat check, this looks only at the current IsComplete state, not at
			// amounts still waiting on animations.
			if (M3Core.Instance.LevelTasksProgress.IsComplete()) {
				M3Core.Instance.GameFinishedPlayerWin();
			}
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return null;
		}
	}

	public class CollectBlanketChip_FlyAfterIdle_LogicProcess : LogicProcessBase {
		private readonly TunerBlanket _blanket;
		private readonly IPoint _pos;
		private readonly GameObject _flyObject;
		private readonly int _delta;

		public CollectBlanketChip_FlyAfterIdle_LogicProcess(TunerBlanket blanket, IPoint pos, GameObject flyObject, int delta) {
			_blanket = blanket;
			_pos = pos;
			_flyObject = flyObject;
			_delta = delta;
			// Timer is 80% of the petard duration curve at the grid distance to the blanket: a
			// curve value of 1.0 gives SetTimer(0.8).
			var dist = IPoint.Distance(pos, blanket.Pos);
			var petardDuration = Utils.Constants.Instance.PetardDurationByDistance.Evaluate(dist);
			SetTimer(petardDuration * 0.8f);
		}

		protected override void DoOnEnter() {
		}

		protected override void DoOnExit()
		{
			// The blanket's value changes here when the logic ends; the visual's exit separately
			// redraws the value the blanket shows.
			_blanket.ValueChanged(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new CollectBlanketChip_FlyAfterIdle_VisualProcess(_blanket, _pos, _flyObject, ProcessTimer.Duration);
		}
	}

	public class CollectBlanketChip_FlyAfterIdle_VisualProcess : VisualProcessBase {
		private readonly TunerBlanket _blanket;
		private readonly Vector3 _startPos;
		private readonly GameObject _flyObject;
		private readonly Vector3 _endPos;
		private readonly BezierHelper _bezier;
		private readonly Vector3 _startScale;
		private readonly Vector3 _endScale;
		private readonly Quaternion _startRotation;
		private readonly Quaternion _endRotation;
		private Vector3 curPos;

		public CollectBlanketChip_FlyAfterIdle_VisualProcess(TunerBlanket blanket, IPoint startPos, GameObject flyObject, int duration) : base(duration) {
			_blanket = blanket;
			_flyObject = flyObject;
			Match3Utils.GridToWorld(startPos.X, startPos.Y, flyObject.transform.position.z);
			_startPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, flyObject.transform.position.z);

			_endPos = blanket.GetChipTargetPos();
			// Bend amounts and side come from Unity's Random for each chip, so several chips
			// flying at once take different paths.
			var beizeStart = Random.Range(0.2f, 0.3f);
			var beizeEnd = Random.Range(0.2f, 0.5f);
			_bezier = new BezierHelper(_startPos, _endPos, beizeStart, beizeEnd, Random.value < 0.5f);

			// Reparenting comes before scale and rotation are read, so the start values are local
			// to the blanket's target parent, as the end values are.
			_flyObject.transform.parent = blanket.GetChipTargetParent();
			_startScale = _flyObject.transform.localScale;
			// The target scale is divided by the first child's x scale, so once the child's own
			// scale applies, the visible size matches the blanket's target scale.
			_endScale = _blanket.GetChipTargetScale() / _flyObject.transform.GetChild(0).transform.localScale.x;

			_startRotation = _flyObject.transform.localRotation;
			_endRotation = _blanket.GetChipTargetRotation();
		}

		protected override void DoOnEnter() {
			_flyObject.transform.position = _startPos;
		}

		public override void OnUpdate() {
			var evaluateProgress = Utils.Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(Progress);
			// Movement is complete at eased progress 0.8 (eased 0.4 is half the path), while
			// rotation uses the full eased progress.
			var moveProgress = Mathf.Clamp01(evaluateProgress / 0.8f);
			curPos = _bezier.GetPos(moveProgress);
			curPos.z = _startPos.z;
			_flyObject.transform.position = curPos;
			
			_flyObject.transform.localRotation = Quaternion.Lerp(_startRotation, _endRotation, evaluateProgress);
			// Scale changes only in the last 30% of eased progress: at 0.85 it is halfway, since
			// (0.85 - 0.7) / 0.3 = 0.5.
			if (evaluateProgress > 0.7f) {
				var scaleProgress = (evaluateProgress - 0.7f) / 0.3f;
				_flyObject.transform.localScale = Vector3.Lerp(_startScale, _endScale, scaleProgress);
			}

		}

		public override void OnExit() {
			// The fly object is destroyed rather than pooled, and then the blanket's displayed
			// value is updated.
			Object.Destroy(_flyObject);
			M3Core.Instance.BlanketManager.UpdateBlanketValue(_blanket);
		}
	}

	public class CollectLevelTask_FlyAfterIdle_LogicProcess : LogicProcessBase {
		private readonly LevelTaskProgressBase _task;
		private readonly IPoint _pos;
		private readonly ReusableFxGoal _flyObject;
		private readonly int _delta;
		private readonly string _soundToPlayOnArrive;

		public CollectLevelTask_FlyAfterIdle_LogicProcess(LevelTaskProgressBase task, IPoint pos, ReusableFxGoal flyObject, int delta, string soundToPlayOnArrive = null) {
			_task = task;
			_pos = pos;
			_flyObject = flyObject;
			_delta = delta;
			_soundToPlayOnArrive = soundToPlayOnArrive;
			// Timer is grid distance to the fixed point (-3, -3) divided by 30, half the time of
			// the direct fly's divisor of 15.
			var dist = IPoint.Distance(pos, new IPoint(-3, -3));
			SetTimer(dist / 30f);
		}

		protected override void DoOnEnter() {
			_task.AmountWillBeChangedAfterAnim(_delta);
		}

		protected override void DoOnExit()
		{
			_task.AmountChanged(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new CollectLevelTask_FlyAfterIdle_VisualProcess(_task, _flyObject, _soundToPlayOnArrive, ProcessTimer.Duration);
		}
	}

	public class CollectLevelTask_FlyAfterIdle_VisualProcess : VisualProcessBase {
		private readonly Match3MainUI _mainUi;
		private GameObject _flyGo;
		private readonly LevelTaskProgressBase _task;
		private readonly Vector2 _startPos;
		private readonly ReusableFxGoal _flyObject;
		private readonly Vector2 _endPos;
		private readonly string _soundToPlayOnArrive;
		private CanvasGroup _elementCanvasGroup;
		private bool _arriveSoundPlayed;

		public CollectLevelTask_FlyAfterIdle_VisualProcess(LevelTaskProgressBase task, ReusableFxGoal flyObject, string soundToPlayOnArrive, int duration) : base(duration) {
			_task = task;
			_mainUi = UiManager.GetUI<Match3MainUI>();
			_flyObject = flyObject;
			_soundToPlayOnArrive = soundToPlayOnArrive;
			// Start is the fly object's own world position at construction, not a projected grid
			// cell as in the prefab-based variants.
			_startPos = flyObject.transform.position;
			_endPos = _mainUi.GetTaskIconPosition(_task);
		}

		protected override void DoOnEnter() {
			_flyObject.transform.SetParent(_mainUi.transform);
			_flyObject.transform.localScale = Vector3.one;
			_flyObject.transform.position = _startPos;
			// The existing goal effect is reused and switched to its idle animation, and on exit
			// it goes back to its cache.
			_flyObject.PlayIdle();
			_elementCanvasGroup = _flyObject.GetComponent<CanvasGroup>();
		}

		public override void OnUpdate() {
			var speed = Utils.Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(Progress);
			_flyObject.transform.position = Vector2.Lerp(_startPos, _endPos, speed);
			_elementCanvasGroup.alpha = Utils.Constants.Instance.LevelTask_FlyElement_Alpha.Evaluate(Progress);
		}

		public override void OnExit() {
			_flyObject.ReturnToCache();
			_mainUi.UpdateTaskProgress(_task, true);
		}
	}
	
	public class CollectLevelTask_Fly_LogicProcess : LogicProcessBase {
		private readonly LevelTaskProgressBase _task;
		private readonly IPoint _pos;
		private readonly string _flyPrefab;
		private readonly int _delta;
		private readonly string _soundToPlayOnArrive;

		public CollectLevelTask_Fly_LogicProcess(LevelTaskProgressBase task, IPoint pos, string flyPrefab, int delta, string soundToPlayOnArrive = null) {
			_task = task;
			_pos = pos;
			_flyPrefab = flyPrefab;
			_delta = delta;
			_soundToPlayOnArrive = soundToPlayOnArrive;
			// Divisor 15: a cell at distance 6 from (-3, -3) gets SetTimer(0.4).
			var dist = IPoint.Distance(pos, new IPoint(-3, -3));
			SetTimer(dist / 15f);
		}

		protected override void DoOnEnter() {
			_task.AmountWillBeChangedAfterAnim(_delta);
		}

		protected override void DoOnExit()
		{
			_task.AmountChanged(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new CollectLevelTask_Fly_VisualProcess(_task, _pos, _flyPrefab, _soundToPlayOnArrive, ProcessTimer.Duration);
		}
	}

	public class CollectLevelTask_Fly_VisualProcess : VisualProcessBase {
		private readonly Match3MainUI _mainUi;
		private GameObject _flyGo;
		private readonly LevelTaskProgressBase _task;
		private readonly Vector2 _startPos;
		private readonly string _flyPrefab;
		private readonly Vector2 _endPos;
		private readonly string _soundToPlayOnArrive;
		private CanvasGroup _elementCanvasGroup;
		private bool _arriveSoundPlayed;

		public CollectLevelTask_Fly_VisualProcess(LevelTaskProgressBase task, IPoint startPos, string flyPrefab, string soundToPlayOnArrive, int duration) : base(duration) {
			_task = task;
			_mainUi = UiManager.GetUI<Match3MainUI>();
			_flyPrefab = flyPrefab;
			_soundToPlayOnArrive = soundToPlayOnArrive;
			// Grid cell to main-camera screen point to UI-camera world point, so the pooled prefab
			// starts over the cell it came from.
			var worldPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0);
			var screenPos = Camera.main.WorldToScreenPoint(worldPos);
			_startPos = _mainUi.camera.ScreenToWorldPoint(screenPos);
			_endPos = _mainUi.GetTaskIconPosition(_task);
		}

		protected override void DoOnEnter() {
			_flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(_flyPrefab);
			_flyGo.transform.SetParent(_mainUi.transform);
			_flyGo.transform.localScale = Vector3.one;
			_flyGo.transform.position = _startPos;
			_flyGo.GetComponent<ReusableFxBase>().Play(1);
			_elementCanvasGroup = _flyGo.GetComponent<CanvasGroup>();
		}

		public override void OnUpdate() {
			var speed = Utils.Constants.Instance.LevelTask_FlyElement_Speed.Evaluate(Progress);
			_flyGo.transform.position = Vector2.Lerp(_startPos, _endPos, speed);
			_elementCanvasGroup.alpha = Utils.Constants.Instance.LevelTask_FlyElement_Alpha.Evaluate(Progress);
		}

		public override void OnExit() {
			_flyGo.GetComponent<ReusableObject>().ReturnToCache();
			_mainUi.UpdateTaskProgress(_task, true);
		}
	}

	public class CollectLevelTaskGoldbarFly_LogicProcess : LogicProcessBase {
		private readonly LevelTaskProgressBase _task;
		private readonly IPoint _pos;
		private readonly string _flyPrefab;
		private readonly int _delta;

		public CollectLevelTaskGoldbarFly_LogicProcess(LevelTaskProgressBase task, IPoint pos, string flyPrefab, int delta) {
			_task = task;
			_pos = pos;
			_flyPrefab = flyPrefab;
			_delta = delta;
			// Fixed timer of 2 whatever the distance.
			SetTimer(2);
		}

		protected override void DoOnEnter() {
			_task.AmountWillBeChangedAfterAnim(_delta);
		}

		protected override void DoOnExit() {
			_task.AmountChanged(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new CollectLevelTaskGoldbarFly_VisualProcess(_task, _pos, _flyPrefab, ProcessTimer.Duration);
		}
	}

	public class CollectLevelTaskGoldbarFly_VisualProcess : VisualProcessBase {
		private readonly Match3MainUI _mainUi;
		private GameObject _flyGo;
		private readonly LevelTaskProgressBase _task;
		private readonly Vector2 _startPos;
		private readonly string _flyPrefab;
		private Vector2 _endPos;
		private bool _arriveSoundPlayed;

		public CollectLevelTaskGoldbarFly_VisualProcess(LevelTaskProgressBase task, IPoint startPos, string flyPrefab, int duration) : base(duration) {
			_task = task;
			_mainUi = UiManager.GetUI<Match3MainUI>();
			_flyPrefab = flyPrefab;
			var worldPos = Match3Utils.GridToWorld(startPos.X, startPos.Y, 0);
			var screenPos = Camera.main.WorldToScreenPoint(worldPos);
			_startPos = _mainUi.camera.ScreenToWorldPoint(screenPos);
		}

		protected override void DoOnEnter() {
			_flyGo = M3Core.Instance.ResourceManager.GetInstanceFromCache(_flyPrefab);
			_flyGo.transform.SetParent(_mainUi.transform);
			_flyGo.transform.localScale = Vector3.one;
			_flyGo.GetComponent<ReusableFxBase>().Play(1);
			var rectTransform = _flyGo.GetComponent<RectTransform>();
			var corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so width spans
			// corners 1 to 2 and height spans corners 0 to 1.
			float width = corners[2].x - corners[1].x;
			float height = corners[1].y - corners[0].y;
			float xPivot = rectTransform.pivot.x * width;
			float yPivot = rectTransform.pivot.y * height;
			// Offset from the pivot to the rect centre; subtracting it puts the centre, not the
			// pivot, on the task icon. With width 100 and pivot x 0, the x offset is 50.
			var additionalOffset = new Vector2(width/2f - xPivot, height/2f - yPivot);
			// The end point is set here, not in the constructor, because it needs the spawned
			// object's RectTransform.
			_endPos = _mainUi.GetTaskIconPosition(_task) - additionalOffset;

			M3Core.Instance.GameSounds.PlaySound(AudioClipName.fly_progress_bar_match_item);
			M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);
		}

		public override void OnUpdate() {
			// Uses its own goldbar speed curve and applies no alpha fade.
			var speed = Utils.Constants.Instance.LevelTask_FlyGoldbarSpeed.Evaluate(Progress);
			_flyGo.transform.position = Vector2.Lerp(_startPos, _endPos, speed);
		}

		public override void OnExit() {
			Utils.GameObjectExtensions.ReturnToCache(_flyGo);
			_mainUi.UpdateTaskProgress(_task, true);
		}
	}
	
	public class CollectLevelTaskGumJar_Fly_LogicProcess : LogicProcessBase {
		private readonly LevelTaskProgressBase _task;
		private readonly IPoint _pos;
		private readonly string _flyPrefab;
		private readonly int _delta;
		private readonly string _soundToPlayOnArrive;

		public CollectLevelTaskGumJar_Fly_LogicProcess(LevelTaskProgressBase task, IPoint pos, string flyPrefab, int delta, string soundToPlayOnArrive = null) {
			_task = task;
			_pos = pos;
			_flyPrefab = flyPrefab;
			_delta = delta;
			_soundToPlayOnArrive = soundToPlayOnArrive;
			var dist = IPoint.Distance(pos, new IPoint(-3, -3));
			// Same flow as the direct task fly but slower: distance to (-3, -3) divided by 10.
			SetTimer(dist / 10f);
		}

		protected override void DoOnEnter() {
			_task.AmountWillBeChangedAfterAnim(_delta);
		}

		protected override void DoOnExit()
		{
			_task.AmountChanged(_delta);
		}

		protected override VisualProcessBase CreateVisualProcess() {
			return new CollectLevelTaskGumJar_Fly_VisualProcess(_task, _pos, _flyPrefab, _soundToPlayOnArrive, ProcessTimer.Duration);
		}
	}
}
