/*
 * Applies a hit to the tuner tile at a cell and shows it. The logic process looks the tile up at
 * construction and refuses to run when there is none or the reason cannot hit tiles. On entry it
 * reports the hit to level progress, lowers the tile's level and, at level 0, removes the tile
 * from the tile manager and notes whether an undertile lies beneath. The visual process receives
 * the old and new levels, swaps or destroys the tile object and plays the effect that belongs to
 * the old level.
 */
using UnityEngine;

namespace Match3
{
    public class HitTunerTile_LogicProcess : LogicProcessBase
    {
        private readonly TunerTile _tunerTile;
        private readonly HitReasonBase _hitReason;
        private int _oldLevel;
        private int _newLevel;
        private bool _glowFx;

        public HitTunerTile_LogicProcess(IPoint pos, HitReasonBase hitReason)
        {
            _hitReason = hitReason;
            _tunerTile = M3Core.Instance.TileManager.GetTunerTileSafe(pos.X, pos.Y);
            SetTimer(0.5f);
        }

        public override bool CheckPreconditions()
        {
            if (_tunerTile == null)
            {
                return false;
            }

            if (!_hitReason.CanHitTunerTile())
            {
                return false;
            }

            return true;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.LevelTasksProgress.OnTileHit();

            // Both levels are passed on to the visual process, which sees only these fields; they
            // stay 0 until this method runs.
            _oldLevel = _tunerTile.Level;
            _tunerTile.Hit();
            _newLevel = _tunerTile.Level;

            if (_newLevel == 0)
            {
                // Whether an undertile exists decides whether the visual plays the glow effect.
                _glowFx = M3Core.Instance.TileManager.UndertileExists(_tunerTile.Pos.X, _tunerTile.Pos.Y);

                M3Core.Instance.TileManager.DestroyTile(_tunerTile.Pos.X, _tunerTile.Pos.Y);
            }
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new HitTunerTile_VisualProcess(_tunerTile, _oldLevel, _newLevel, _glowFx, ProcessTimer.Duration);
        }
    }

    public class HitTunerTile_VisualProcess : VisualProcessBase
    {
        private readonly TunerTile _tunerTile;
        private readonly int _oldLevel;
        private readonly int _newLevel;
        private readonly bool _glowFx;

        private GameObject _fxRemoveTile;
        private GameObject _fxGlow;

        public HitTunerTile_VisualProcess(TunerTile tunerTile, int oldLevel, int newLevel, bool glowFx, int duration) : base(duration)
        {
            _tunerTile = tunerTile;
            _oldLevel = oldLevel;
            _newLevel = newLevel;
            _glowFx = glowFx;
        }

        protected override void DoOnEnter()
        {
            if (_newLevel == 0)
            {
                Object.Destroy(_tunerTile.GameObject);
                if (_glowFx)
                {
                    PlayGlowFx();
                }
            }
            else
            {
                _tunerTile.ActualizeGameObjectByLevel();
            }

            // The effect is chosen by the old level, so a tile that drops from level 2 to 1 plays
            // the level-2 effect.
            var destroyFx = _tunerTile.GetDestroyFxOfLevel(_oldLevel);
            PlayDestroyFx(_tunerTile.GameObject.transform.position, destroyFx);
        }

        void PlayGlowFx()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            if (_fxGlow != null)
            {
                Object.Destroy(_fxGlow);
            }
        }

        /// <summary>
        /// Does nothing for a null or empty effect name; otherwise it takes a cached instance,
        /// places it at depth -5 and plays it for 1.
        /// </summary>
        private void PlayDestroyFx(Vector3 pos, string fxName)
        {
            if (string.IsNullOrEmpty(fxName))
            {
                return;
            }

            _fxRemoveTile = M3Core.Instance.ResourceManager.GetInstanceFromCache(fxName);
            pos.z = -5;
            _fxRemoveTile.transform.position = pos;
            _fxRemoveTile.GetComponent<ReusableFxTimed>().Play(1f);
        }
    }
}
