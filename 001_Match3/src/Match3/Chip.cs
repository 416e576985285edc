/*
 * Represents one board piece as a stack of models, where the last model added is the top one,
 * together with per-chip state counters and flag properties. AddModel and RemoveTopModel push and
 * pop the stack and call each model's OnAddedIntoChip or OnRemovedFromChip, so models can write
 * their own flags into Properties. The Can…Now queries combine the transient States counters with
 * the top model's static capabilities. IsMatchable and some IsValidFor checks poll every model,
 * while others ask only the top one. Position changes go through OnChangedPosition, which stamps
 * the current frame and notifies the models.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3
{
    public class Chip : VisualHolder
    {
        public int LastTimeChangePos { get; private set; } // для проверки перемещения и необходимости пересматривать бомбы молнии в процессе схлопывания, например

        /// <summary>
        /// Setting Pos only stores the coordinate; it neither moves the GameObject nor updates
        /// LastTimeChangePos, so ActualizeVisualPosition and OnChangedPosition must be called
        /// separately.
        /// </summary>
        public IPoint Pos { get { return _pos; } set { _pos = value; } } private IPoint _pos;

        public int ContiniousFallsCount;

        public List<ChipModelBase> Models { get { return _models; } }
        /// <summary>
        /// Index 0 is the bottom model and the last element is the top; after AddModel or
        /// RemoveTopModel, TopModel always equals the last element, or null when the list is empty.
        /// </summary>
        private readonly List<ChipModelBase> _models = new List<ChipModelBase>();

        public ChipModelBase TopModel { get { return _topModel; } } private ChipModelBase _topModel;        

        /// <summary>
        /// Each state is a counter rather than a flag, so overlapping processes can hold the same
        /// state at once.
        /// </summary>
        public readonly ChipStatesStruct States = new ChipStatesStruct();        
        public readonly ChipProperties Properties = new ChipProperties();

        public Chip(IPoint pos)
        {
            this._pos = pos;
        }

        ~Chip()
        {
            Models.Clear();
        }

        /// <summary>
        /// Maps board coordinates to world space with Y negated, so rows grow downward: Pos (3, 2)
        /// becomes (3, -2, 0).
        /// </summary>
        public void ActualizeVisualPosition()
        {
            GameObject.transform.position = new Vector3(Pos.X, -Pos.Y, 0);
        }

        /// <summary>
        /// Throws when a model of exactly the same runtime type is already stacked; models of
        /// different types, even with a shared base, may coexist.
        /// </summary>
        public void AddModel(ChipModelBase model)
        {
            model.OnAddedIntoChip();

            if (_models.Any_iter(m => m.GetType() == model.GetType()))
                throw new Exception("2 models of same type in one CHIP! " + model.GetType() + " " + _pos);

            _models.Add(model);
            _topModel = model;
        }
        /// <summary>
        /// The chip must hold at least one model. TopModel falls back to the model beneath, or to
        /// null when the stack becomes empty.
        /// </summary>
        public void RemoveTopModel()
        {
            _models[_models.Count - 1].OnRemovedFromChip();
            _models.RemoveAt(_models.Count - 1);

            if (_models.Count > 0)
            {
                _topModel = _models[_models.Count - 1];
            }
            else
                _topModel = null;
        }

        /// <summary>
        /// Freezing does not block hits here, unlike swaps, falls and matches.
        /// </summary>
        public bool CanBeHittedNow()
        {
            if (States.Falling.Exists())
                return false;
            if (States.Borning.Exists())
                return false;
            if (States.Swaping.Exists())
                return false;
            if (States.ProtectedFromHit.Exists())
                return false;
            return true;
        }

        /// <summary>
        /// Needs a non-null TopModel, since its IsSwapable is asked last.
        /// </summary>
        public bool CanSwapNow()
        {
            if (States.Falling.Exists())
                return false;
            if (States.Borning.Exists())
                return false;
            if (States.Swaping.Exists())
                return false;
            if (States.ProtectedFromHit.Exists())
                return false;
            if (States.Freezed.Exists())
                return false;
            if (!TopModel.IsSwapable())
                return false;

            return true;
        }

        /// <summary>
        /// Ignores the current state counters, unlike CanFallNow.
        /// </summary>
        public bool IsStaticFallable()
        {
            if (!TopModel.IsFallable())
                return false;

            return true;
        }

        public bool CanFallNow()
        {
            if (States.Falling.Exists())
                return false;
            if (States.Borning.Exists())
                return false;
            if (States.Swaping.Exists())
                return false;
            if (States.Freezed.Exists())
                return false;
            if (!TopModel.IsFallable())
                return false;
            return true;
        }

        /// <summary>
        /// Any non-matchable model anywhere in the stack blocks matching; IsHittableByMatch, by
        /// contrast, looks only at the top model.
        /// </summary>
        public bool IsMatchable()
        {
            if (Models.Any_iter(a => !a.IsMatchable()))
                return false;
            return true;
        }

        public bool CanBeMatchedNow()
        {
            if (!IsMatchable())
                return false;
            if (States.Falling.Exists())
                return false;
            if (States.Borning.Exists())
                return false;
            if (States.Swaping.Exists())
                return false;
            if (States.Freezed.Exists())
                return false;
            return true;
        }

        public int GetMatchingValue()
        {
            return Properties.MatchingValue;
        }

        /// <summary>
        /// Spaces model visuals along Z by stack index: with three models, Z is 0, -0.2 and -0.4,
        /// so upper models get lower Z. A model without a GameObject still uses up its index.
        /// </summary>
        public void OrderVisualModelsInChip()
        {
            int p = 0;
            foreach (ChipModelBase model in _models) {
                if (model.GameObject != null) {
                    model.GameObject.transform.localPosition = new Vector3(
                        0, 0, p * -0.2f);
                }
                ++p;
            }
        }

        /// <summary>
        /// A neighbour hit needs IsNeighbourHittable. When the neighbour hit did not come from a
        /// match, an accumulated-bomb explosion or an accumulated-bomb match, the top model must
        /// also accept non-match neighbour destruction. Match types defer to the top model. Blast,
        /// bomb and cross explosions are refused only while ProtectedFromHitByBonus is active, and
        /// every other reason type is accepted.
        /// </summary>
        public bool IsHittableByHitReason(HitReasonBase hitReason)
        {
            if (hitReason.Type == HitReasonType.Neighbour) {
                bool res = IsNeighbourHittable();
                if (res) {
                    HitReasonBase orig = ((HitReasonNeighbourHit) hitReason).OriginalHitReason;
                    if (!(orig is HitReasonMatchBase) && !(orig is HitReasonAccumulatedBombExplosion) &&
                        !(orig is HitReasonAccumulatedBombMatch))
                        res = TopModel.CanBeHittedByNeigbourDestroyNotInMatch();
                }
                return res;
            }
            if (hitReason.Type == HitReasonType.StandartMatch || hitReason.Type == HitReasonType.Match4l ||
                hitReason.Type == HitReasonType.Match5l || hitReason.Type == HitReasonType.MatchCross)
                    return IsHittableByMatch();
            return hitReason.Type != HitReasonType.BlastExplosion && hitReason.Type != HitReasonType.BombExplostion &&
                   hitReason.Type != HitReasonType.CrossExplosion || !States.ProtectedFromHitByBonus.Exists();
        }

        public bool IsNeighbourHittable()
        {
            if (!TopModel.IsNeighbourHittable())
                return false;
            if (States.ProtectedFromHitByNeighbour.Exists())
                return false;
            return true;
        }

        bool IsHittableByMatch()
        {
            if (!TopModel.IsMatchable())
                return false;
            return true;
        }

        /// <summary>
        /// No bonus is created where the top model is a blocker or the chip carries a magic ball.
        /// </summary>
        public bool CanGenerateBonusByMatchInMe()
        {
            return !HasAnyBlocker() && !Properties.HasMagicBall;
        }

        public bool HasAnyBlocker()
        {
            return TopModel.IsBlocker();
        }

        public bool IsValidForBeingReplacedBySpiderWeb()
        {
            return Models.All(m => m.IsValidForBeingReaplacedBySpiderWeb());
        }

        public bool IsValidForAddingBonusByBonusBox()
        {
            if (States.Freezed.Exists())
                return false;
            return Models.All(m => m.IsValidForAddingBonusByBonusBox());
        }

        public bool IsValidForGrowWaxOnMe()
        {
            return Models.All(m => m.IsValidForGrowWaxOnMe());
        }

        public bool IsValidForGrowWaxUnderMe()
        {
            return Models.All(m => m.IsValidForGrowWaxUnderMe());
        }

        public bool IsValidForMoveTornadoOnMe()
        {
            return TopModel.IsValidForMoveTornadoOnMe() && !States.Freezed.Exists();
        }

        /// <summary>
        /// A spider always qualifies; a simple web qualifies only while it is the top model.
        /// </summary>
        public bool CanGenerateSimpleSpiderWeb()
        {
            if (Properties.HasSpider)
                return true;
            if (Properties.HasSimpleSpiderWeb && TopModel is ChipModelSimpleSpiderWeb)
                return true;
            return false;
        }

        public bool CanGenerateMetalSpiderWeb()
        {
            return Properties.HasMetalSpiderWeb && TopModel is ChipModelMetalSpiderWeb;
        }

        public bool IsUndestroyable()
        {
            return Models.Any_iter(m => m.IsUndestroyable());
        }

        /// <summary>
        /// Notifies models from top to bottom after stamping the frame.
        /// </summary>
        public void OnChangedPosition()
        {
            LastTimeChangePos = M3Core.Instance.FrameManager.FrameCount;
            for (int i = _models.Count-1; i >= 0; i--)
                _models[i].OnChangedPosition();
        }
        public bool DoHitTunerTileOnDestroy()
        {
            if (TopModel.DoHitTunerTileOnDestroy()) {
                return true;
            }
            return false;
        }

        public bool IsValidForTrickColor()
        {
            return Models.All(m => m.IsValidForTrickColor());
        }

        public bool IsValidForTrickHammer()
        {
            return TopModel.IsValidForTrickHammer();
        }

        public bool IsValidForTrickBomb()
        {
            return Models.All(m => m.IsValidForTrickBomb());
        }

        public bool IsValidForTrickPurge()
        {
            return TopModel.IsValidForTrickPurge();
        }

        public bool IsValidForActivateChargingMechanism()
        {
            return TopModel.IsValidForActivateChargingMechanism();
        }
    }
}
