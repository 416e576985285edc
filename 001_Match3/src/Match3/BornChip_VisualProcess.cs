/*
 * Animates a newly spawned chip into its cell. The constructor fixes the target world position and
 * a start one unit above it. DoOnEnter creates the chip's visual at that start at a tenth of full
 * size, OnUpdate interpolates position and scale, and OnExit snaps both to their final values.
 * When the spawner is a TunerBornCommon with a mask, the chip's sprites show only inside that mask
 * until exit. A TunerBornJar spawner triggers the generate animation of the jar in the cell
 * directly below it.
 */
using UnityEngine;

namespace Match3 {
	public class BornChip_VisualProcess : VisualProcessBase {
		private readonly Cell cell;
		private readonly Vector3 startPos;
		private readonly Vector3 endPos;
		private readonly AnimationCurve curve;
		private readonly bool _slowBorn;
		private readonly TunerBornCommon _bornWithMask;

		private readonly Vector3 startScale = Vector3.one * 0.1f;
		private readonly Vector3 endScale = Vector3.one;
		private SpriteRenderer[] _allSprites;
		public BornChip_VisualProcess(Cell cell, bool slowBorn, int duration, TunerBornBase born) : base(duration) {
			this.cell = cell;
			_slowBorn = slowBorn;
			endPos = Match3Utils.GridToWorld(cell.Pos.X, cell.Pos.Y, 0);
			startPos = endPos + Vector3.up;
			curve = Utils.Constants.Instance.NewFallCurve;
			
			if(born is TunerBornCommon) {
				_bornWithMask = born as TunerBornCommon;
				// A common spawner without a mask is treated like no mask at all, so every later
				// mask step is skipped by the null checks.
				if (_bornWithMask.Mask == null) {
					_bornWithMask = null;
				}
			}

			if (born is TunerBornJar) {
				// The jar is the top model of the chip one row below the spawner (Y - 1), and the
				// explicit cast throws if that model is not a ChipModelJar.
				var jar = ((ChipModelJar) (M3Core.Instance.Grid.GetCell(born.Pos.X, born.Pos.Y - 1).Chip.TopModel));
				jar.PlayGenerateAnim();
			}
		}

		protected override void DoOnEnter() {
			VisualFactory.CreateVisualChip(cell.Chip, false);
			cell.Chip.GameObject.transform.position = startPos;
			cell.Chip.GameObject.transform.localScale = startScale;
			if (_bornWithMask != null) {
				// Renderers are gathered once here so that OnExit resets the mask interaction on
				// the same set of sprites.
				_allSprites = cell.Chip.GameObject.GetComponentsInChildren<SpriteRenderer>();
				SetMaskInteractable(true);
			}
		}

		public override void OnUpdate() {
			var evaluatedProgress = Progress;
			// Only slow births reshape the position timing through the fall curve; scale always
			// grows linearly with raw Progress.
			if (_slowBorn) {
				evaluatedProgress = curve.Evaluate(Progress);
			}
			if (cell.Chip != null) {
				cell.Chip.GameObject.transform.position = Vector3.Lerp(startPos, endPos, evaluatedProgress);
				cell.Chip.GameObject.transform.localScale = Vector3.Lerp(startScale, endScale, Progress);
			}
		}

		public override void OnExit() {
			if (cell.Chip != null) {
				cell.Chip.GameObject.transform.position = endPos;
				cell.Chip.GameObject.transform.localScale = endScale;
			}
			if( _bornWithMask != null ) {
				SetMaskInteractable(false);
			}
		}

		private void SetMaskInteractable(bool val)
		{
			if ( _bornWithMask == null ) {
				return;
			}
			_bornWithMask.Mask.SetActive(val);
			foreach (var spriteRenderer in _allSprites) {
				if (val) {
					spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
				}
				else {
					spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
				}
			}
		}
	}
}
