/*
 * Animates one dough moving in from its neighbouring doughs for a help preview. The constructor
 * works out which sprites must appear or fade on the new dough, on its parent doughs and on its
 * diagonal doughs. It clones the dough for each parent after the first, so that a copy starts at
 * every parent, and it detaches inner corner sprites so they stay still while the copies move. The
 * caller then sets Progress from 0 to 1 and calls Update each frame, and calls OnExit once at the
 * end to restore depths and corners, destroy the clones and reset the dough.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Match3;
using UnityEngine;

namespace HelpEditor
{
    public class DoughHelpAnimator
    {
        /// <summary>
        /// Animation position set by the caller, expected from 0 to 1. Update uses it both as the
        /// lerp factor and as the sprite alpha.
        /// </summary>
        public float Progress;

        private readonly DoughObjectLinker dough;

        private readonly DoughHelpManager manager;

        /// <summary>
        /// The dough's world position at construction; every copy travels there.
        /// </summary>
        private readonly Vector3 endPos;

        private readonly List<DoughObjectLinker> parentDoughs;
        private readonly List<DoughObjectLinker> diagonalDoughs;
        /// <summary>
        /// Index 0 is the dough itself and later entries are its clones, one per parent after the
        /// first. startPositions is matched to it by index.
        /// </summary>
        private List<DoughObjectLinker> visuals;
        private List<Vector3> startPositions;

        /// <summary>
        /// Sprites in the main list fade in with Progress. Slow ones only start past halfway. The
        /// parent lists hold sprites on neighbouring doughs whose look changes once the new dough
        /// exists.
        /// </summary>
        private List<SpriteRenderer> spritesToShow_main;
        private List<SpriteRenderer> spritesToShowSlow;
        private List<SpriteRenderer> spritesToHide_parents;
        private List<SpriteRenderer> spritesToShow_parents;

        /// <summary>
        /// Inner corner sprites detached from their parents, one entry per sprite, put back in
        /// OnExit.
        /// </summary>
        private List<FreezedPart> innerCorners;

        public DoughHelpAnimator(DoughObjectLinker dough, DoughHelpManager manager, List<DoughObjectLinker> parentDoughs, List<DoughObjectLinker> diagonalDoughs)
        {
            this.dough = dough;
            this.manager = manager;
            this.parentDoughs = parentDoughs;
            this.diagonalDoughs = diagonalDoughs;

            // The dough's visual is built from its recorded neighbours before its sprites are
            // collected.
            dough.Help_UpdateVisual(manager.neighboursInfo[dough]);

            visuals = new List<DoughObjectLinker>();
            startPositions = new List<Vector3>();
            innerCorners = new List<FreezedPart>();

            visuals.Add(dough);

            endPos = this.dough.gameObject.transform.position;
            // The dough itself starts at the first parent, so parentDoughs must hold at least one
            // entry.
            var parent = parentDoughs[0];
            startPositions.Add(parent.transform.position);
            
            spritesToShow_main = new List<SpriteRenderer>();
            spritesToShowSlow = new List<SpriteRenderer>();
            AddSpritesToShow(dough, manager.doughsPositions[parentDoughs[0]], manager.neighboursInfo[dough]);

            // The mask interaction is switched on and the mask disabled for the animation; OnExit
            // reverses both.
            dough.SetMaskInteraction(true);
            dough.mask.enabled = false;

            // Unparenting the corners keeps them fixed in world space while the dough slides in
            // from its parent.
            dough.InnerCorners.Do_iter(a =>
            {
                if (!innerCorners.Any(b => b.sprite == a))
                {
                    innerCorners.Add(new FreezedPart(a));
                }
            });
            
            spritesToShow_parents = new List<SpriteRenderer>();
            spritesToHide_parents = new List<SpriteRenderer>();
            for (int i = 0; i < parentDoughs.Count; i++)
            {
                var curParentLinker = parentDoughs[i];
                // Each parent's active sprites are computed twice: once with neighbour info built
                // from the new dough's position and once with IPoint.NAN. Sprites found only in
                // the second set are faded in, and inner corners among them fade slowly.
                // Connectors are left out.
                var curObjs = curParentLinker.GetActiveObjects(curParentLinker.haveChipUnder, manager.GetNeighboursInfo(curParentLinker, manager.doughsPositions[dough]));
                var newObjs = curParentLinker.GetActiveObjects(curParentLinker.haveChipUnder, manager.GetNeighboursInfo(curParentLinker, IPoint.NAN));
                spritesToShow_parents.AddRange(newObjs.Where(a => !curObjs.Contains(a) && !curParentLinker.Connectors.Contains(a) && !curParentLinker.InnerCorners.Contains(a)));
                spritesToShowSlow.AddRange(newObjs.Where(a => !curObjs.Contains(a) && !curParentLinker.Connectors.Contains(a) && curParentLinker.InnerCorners.Contains(a)));
                
                // The first parent is served by the dough itself. Each further parent gets a clone
                // that starts at that parent and converges on endPos.
                if (i != 0)
                {
                    var parentClone = Weldavo.Core.InstantiateProxy.Inst(dough.gameObject).GetComponent<DoughObjectLinker>();
                    visuals.Add(parentClone);
                    
                    parentClone.InitObjsCollection();
                    
                    parentClone.gameObject.SetActive(true);
                    parentClone.Help_UpdateVisual(manager.neighboursInfo[curParentLinker]);
                    
                    parentClone.InnerCorners.Do_iter(a =>
                    {
                        if (!innerCorners.Any(b => b.sprite == a))
                        {
                            innerCorners.Add(new FreezedPart(a));
                        }
                    });
                    
                    startPositions.Add(curParentLinker.gameObject.transform.position);
                    
                    AddSpritesToShow(parentClone, manager.doughsPositions[curParentLinker], manager.neighboursInfo[curParentLinker]);
                }
            }

            // Diagonal doughs that are also parents are dropped so they are not handled twice. For
            // diagonals, sprites found only in the first set are also collected to fade out.
            diagonalDoughs = diagonalDoughs.Where(a => !parentDoughs.Contains(a)).ToList();
            diagonalDoughs.Do_iter(curDiagonalDough =>
            {
                var curObjs = curDiagonalDough.GetActiveObjects(curDiagonalDough.haveChipUnder, manager.GetNeighboursInfo(curDiagonalDough, manager.doughsPositions[dough]));
                var newObjs = curDiagonalDough.GetActiveObjects(curDiagonalDough.haveChipUnder, manager.GetNeighboursInfo(curDiagonalDough, IPoint.NAN));
               
                spritesToShow_parents.AddRange(newObjs.Where(a => !curObjs.Contains(a) && !curDiagonalDough.Connectors.Contains(a) && !curDiagonalDough.InnerCorners.Contains(a)));
                spritesToShowSlow.AddRange(newObjs.Where(a => !curObjs.Contains(a) && !curDiagonalDough.Connectors.Contains(a) && curDiagonalDough.InnerCorners.Contains(a)));
                spritesToHide_parents.AddRange(curObjs.Where(a => !newObjs.Contains(a)));
            });

            // Each copy is placed at its start before the first Update.
            for (int i = 0; i < visuals.Count; i++)
            {
                visuals[i].transform.position = startPositions[i];
            }
            
            this.dough.gameObject.SetActive(true);
            spritesToShow_main.Do_iter(a =>
            {
                // Shown sprites start transparent and are moved -1 on local z; OnExit adds the 1
                // back.
                a.color = new Color(1f, 1f, 1f, 0f);
                a.gameObject.SetActive(true);
                a.gameObject.transform.localPosition += new Vector3(0f, 0f, -1f);
            });
            
            spritesToShowSlow.Do_iter(a =>
            {
                a.color = new Color(1f, 1f, 1f, 0f);
                a.gameObject.SetActive(true);
                a.gameObject.transform.localPosition += new Vector3(0f, 0f, -1f);
            });
            
            // Only hide candidates whose local z is not 0 are kept. They start fully opaque.
            spritesToHide_parents = spritesToHide_parents.Where(a => !Mathf.Approximately(a.transform.localPosition.z, 0f)).ToList();
		    spritesToHide_parents.Do_iter(a =>
            {
                a.color = new Color(1f, 1f, 1f, 1f);
            });
            
            spritesToShow_parents.Do_iter(a =>
            {
                a.color = new Color(1f, 1f, 1f, 0f);
                a.gameObject.SetActive(true);
                // Parent sprites move by half as much on z as the dough's own sprites.
                a.gameObject.transform.localPosition += new Vector3(0f, 0f, -0.5f);
            });
            
            this.dough.gameObject.SetActive(true);
        }

        /// <summary>
        /// Splits the linker's active sprites into immediate and slow groups, skipping connectors.
        /// The corner group on the side facing the parent is slowed when the parent has a dough
        /// next to it across the travel line. For example, parent (3,2) and linker (2,2) give LEFT,
        /// and a dough at (3,1) slows RightTopObjs. Inner corners are always slow.
        /// </summary>
        private void AddSpritesToShow(DoughObjectLinker linker, IPoint parentPos, DoughObjectLinker.NeighboursInfo neighboursInfo)
        {
            var objs = linker.GetActiveObjects(linker.haveChipUnder, neighboursInfo);
            var slowObjs = new List<SpriteRenderer>();
            var dir = GetDirection(parentPos, linker.Pos);
            if(dir == Direction.LEFT)
            {
                if(manager.HaveDoughAt(parentPos.X, parentPos.Y - 1))
                    slowObjs.AddRange(linker.RightTopObjs);
                if(manager.HaveDoughAt(parentPos.X, parentPos.Y + 1))
                    slowObjs.AddRange(linker.RightBottomObjs);
            }
            else if(dir == Direction.TOP)
            {
                if(manager.HaveDoughAt(parentPos.X - 1, parentPos.Y))
                    slowObjs.AddRange(linker.LeftBottomObjs);
                if(manager.HaveDoughAt(parentPos.X + 1, parentPos.Y))
                    slowObjs.AddRange(linker.RightBottomObjs);
            }
            else if(dir == Direction.RIGHT)
            {
                if(manager.HaveDoughAt(parentPos.X, parentPos.Y - 1))
                    slowObjs.AddRange(linker.LeftTopObjs);
                if(manager.HaveDoughAt(parentPos.X, parentPos.Y + 1))
                    slowObjs.AddRange(linker.LeftBottomObjs);
            }
            else
            {
                if(manager.HaveDoughAt(parentPos.X - 1, parentPos.Y))
                    slowObjs.AddRange(linker.LeftTopObjs);
                if(manager.HaveDoughAt(parentPos.X + 1, parentPos.Y))
                    slowObjs.AddRange(linker.RightTopObjs);
            }
            slowObjs.AddRange(linker.InnerCorners);

            this.spritesToShow_main.AddRange(objs.Where(a => !slowObjs.Contains(a) && !linker.Connectors.Contains(a)));
            this.spritesToShowSlow.AddRange(objs.Where(a => slowObjs.Contains(a) && !linker.Connectors.Contains(a)));
        }

        /// <summary>
        /// Names the direction from pos1 to pos2 by the larger axis distance, choosing horizontal
        /// on ties, so (0,0) to (2,2) is RIGHT. Growing Y counts as DOWN.
        /// </summary>
        private Direction GetDirection(IPoint pos1, IPoint pos2)
        {
            var absX = Mathf.Abs(pos1.X - pos2.X);
            var absY = Mathf.Abs(pos1.Y - pos2.Y);

            if (absX >= absY)
            {
                if (pos1.X < pos2.X)
                {
                    return Direction.RIGHT;
                }

                return Direction.LEFT;
            }
            else
            {
                if (pos1.Y < pos2.Y)
                {
                    return Direction.DOWN;
                }

                return Direction.TOP;
            }
        }
        
        /// <summary>
        /// Moves each copy along the line from its start to endPos and sets alphas from Progress.
        /// Destroyed sprites are pruned first so the loops do not touch them.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < visuals.Count; i++)
            {
                if (visuals[i] != null)
                {
                    visuals[i].transform.position = Vector3.Lerp(startPositions[i], endPos, Progress);
                }
            }
            
            spritesToShow_main.RemoveAll(a => a == null);
            spritesToShowSlow.RemoveAll(a => a == null);
            spritesToHide_parents.RemoveAll(a => a == null);
            spritesToShow_parents.RemoveAll(a => a == null);
            
            spritesToShow_main.Do_iter(a =>
            {
                a.color = new Color(1f, 1f, 1f, Progress);
            });
            
            var speedOffset = 0.5f;
            if (Progress > speedOffset)
            {
                // Slow sprites keep their alpha until Progress passes 0.5 and then ramp up from
                // 0.2. Progress 0.75 gives 0.25 / 0.5 + 0.2 = 0.7, alpha reaches 1 at Progress
                // 0.9, and later values go above 1.
                var slowProgress = (Progress - speedOffset) / (1f - speedOffset);
                slowProgress += 0.2f;
                spritesToShowSlow.Do_iter(a =>
                {
                    a.color = new Color(1f, 1f, 1f, slowProgress);
                });
            }

            spritesToHide_parents.Do_iter(a =>
            {
                // Hidden parent sprites go from opaque at Progress 0 to clear at 1.
                a.color = new Color(1f, 1f, 1f, 1 - Progress);
            });

            spritesToShow_parents.Do_iter(a =>
            {
                a.color = new Color(1f, 1f, 1f, Progress);
            });
        }

        /// <summary>
        /// Undoes the constructor's changes. The main and slow sprites get their z back, and the
        /// parent show-sprites end transparent but active with their z restored.
        /// </summary>
        public void OnExit()
        {
            spritesToShow_main.RemoveAll(a => a == null);
            spritesToShowSlow.RemoveAll(a => a == null);
            spritesToHide_parents.RemoveAll(a => a == null);
            spritesToShow_parents.RemoveAll(a => a == null);
            
            spritesToShow_main.Do_iter(a =>
            {
                a.gameObject.transform.localPosition += new Vector3(0f, 0f, 1f);
            });
            
            spritesToShowSlow.Do_iter(a =>
            {
                a.gameObject.transform.localPosition += new Vector3(0f, 0f, 1f);
            });

            spritesToShow_parents.Do_iter(a =>
            {
                a.color = new Color(1f, 1f, 1f, 0f);
                a.gameObject.SetActive(true);
                a.gameObject.transform.localPosition += new Vector3(0f, 0f, 0.5f);
            });
            
            innerCorners.Do_iter(a =>
            {
                // A corner whose saved parent is null is destroyed; the others are reparented at
                // their saved local position.
                if (a.parent == null)
                {
                    Object.Destroy(a.sprite.gameObject);
                }
                else
                {
                    a.sprite.transform.parent = a.parent;
                    a.sprite.transform.localPosition = a.localPosition;
                }
            });

            for (int i = 0; i < visuals.Count; i++)
            {
                if (visuals[i] != null)
                {
                    visuals[i].transform.position = endPos;
                    visuals[i].transform.localScale = Vector3.one;
                }
            }
            
            // Clones from index 1 on are destroyed; index 0 is the dough itself and stays.
            for (int i = 1; i < visuals.Count; i++)
            {
                Object.Destroy(visuals[i].gameObject);
            }
            
            // The dough returns to its parent's origin at unit scale, and its visual is rebuilt
            // before the mask is switched back on.
            dough.gameObject.transform.localPosition = Vector3.zero;
            dough.gameObject.transform.localScale = Vector3.one;
                
            
            dough.Help_UpdateVisual(manager.neighboursInfo[dough]);
            dough.SetMaskInteraction(false);
            dough.mask.enabled = true;
        }

        /// <summary>
        /// Saves a sprite's parent and local position. By default it then unparents the sprite,
        /// which keeps its world position while the old parent moves.
        /// </summary>
        private class FreezedPart
        {
            public SpriteRenderer sprite;
            public Transform parent;
            public Vector3 localPosition;

            public FreezedPart(SpriteRenderer sprite, bool freeze = true)
            {
                this.sprite = sprite;
                this.parent = sprite.transform.parent;
                this.localPosition = sprite.transform.localPosition;
                
                if(freeze)
                    sprite.transform.parent = null;
            }
        }
    }
}
