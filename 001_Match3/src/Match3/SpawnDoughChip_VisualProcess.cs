/*
 * Animates a new dough chip growing out of the doughs next to it over the process duration. The
 * constructor does all the setup. It uses the dough's own linker plus one cloned linker for each
 * further parent dough, starts each linker at a parent's position, and sorts the sprites of the
 * new dough and its neighbours into groups that fade in or fade out. It also detaches connector
 * and inner-corner sprites and pushes the fading sprites forward in z. OnUpdate slides the linkers
 * toward the dough's final position and sets each group's alpha from Progress. OnExit undoes the z
 * shifts, reattaches or destroys the detached sprites, destroys the clones and refreshes the
 * neighbouring visuals.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using DG.Tweening;
using Sirenix.Utilities;
using UnityEngine;

namespace Match3
{
	public class SpawnDoughChip_VisualProcess : VisualProcessBase
	{
		
		private readonly ChipModelDough dough;
		private readonly Vector3 endPos;
		/// <summary>
		/// Index-aligned with startPositions. Index 0 is the dough's own linker, and later entries
		/// are clones that OnExit destroys.
		/// </summary>
		private List<DoughObjectLinker> visuals;
		private List<Vector3> startPositions;
		
		/// <summary>
		/// Main sprites fade in with Progress from the start, while slow sprites stay hidden until
		/// Progress passes 0.5.
		/// </summary>
		private List<SpriteRenderer> spritesToShow_main;
		private List<SpriteRenderer> spritesToShowSlow;
		private List<ChipModelDough> parentDoughs;
		private List<ChipModelDough> diagonalDoughs;
		/// <summary>
		/// Sprites of neighbouring doughs that fade out (hide) or fade in (show) while the new
		/// dough appears.
		/// </summary>
		private List<SpriteRenderer> spritesToHide_parents;
		private List<SpriteRenderer> spritesToShow_parents;
		/// <summary>
		/// Connectors fade in only near the end. Inner corners are not faded; they are only
		/// detached here and restored in OnExit.
		/// </summary>
		private List<FreezedPart> connectors;
		private List<FreezedPart> innerCorners;
		
		/// <summary>
		/// Records a sprite's parent and local position so that OnExit can put the sprite back
		/// after it has been detached.
		/// </summary>
		private class FreezedPart
		{
			public SpriteRenderer sprite;
			public Transform parent;
			public Vector3 localPosition;

			public FreezedPart(SpriteRenderer sprite, bool freeze = true)
			{
				this.sprite = sprite;
				parent = sprite.transform.parent;
				localPosition = sprite.transform.localPosition;

				// With the parent cleared, the sprite keeps its world position while the linker it
				// came from slides. If the recorded parent is null, OnExit destroys the sprite
				// instead of restoring it.
				if (freeze)
					sprite.transform.parent = null;
			}
		}

		public SpawnDoughChip_VisualProcess(ChipModelDough dough, int duration) : base(duration)
		{
			this.dough = dough;
			
			dough.UpdateVisual();
			
			visuals = new List<DoughObjectLinker>();
			startPositions = new List<Vector3>();
			connectors = new List<FreezedPart>();
			innerCorners = new List<FreezedPart>();
			
			visuals.Add(dough.GetLinker());

			// The world position that every linker is lerped toward, and snapped to in OnExit.
			endPos = this.dough.GameObject.transform.position;
			
			// At least one neighbour dough is required, because parentDoughs[0] is indexed
			// directly and would throw ArgumentOutOfRangeException on an empty list.
			parentDoughs = M3Core.Instance.OnGridStableManagers.DoughManager.GetNeighbourDoughs(dough.rootChip.Pos, false);
			var p = parentDoughs[0];
			startPositions.Add(p.GameObject.transform.position);
			
			spritesToShow_main = new List<SpriteRenderer>();
			spritesToShowSlow = new List<SpriteRenderer>();
			
			// The dough's own linker covers the first parent; each further parent gets a clone in
			// the loop below.
			AddSpritesToShow(dough.GetLinker(), parentDoughs[0].rootChip.Pos);
			
			// Both of these settings are reversed in OnExit.
			dough.GetLinker().SetMaskInteraction(true);
			dough.GetLinker().mask.enabled = false;

			// The Any check keeps one FreezedPart per sprite, so a sprite is never captured twice
			// and its restore data is never overwritten.
			dough.GetLinker().InnerCorners.Do_iter(child =>
			{
				if (!innerCorners.Any(a => a.sprite == child))
					innerCorners.Add(new FreezedPart(child));
			});
			
			
			spritesToShow_parents = new List<SpriteRenderer>();
			spritesToHide_parents = new List<SpriteRenderer>();

			for (int i = 0; i < parentDoughs.Count; i++)
			{
				ChipModelDough curParentDough = parentDoughs[i];
				DoughObjectLinker curParentLinker = curParentDough.GetLinker();
				// curObjs comes from the neighbour info for the new dough's position, and newObjs
				// from IPoint.NAN. Sprites that appear only in newObjs are the ones that fade in.
				List<SpriteRenderer> curObjs = curParentLinker.GetActiveObjects(curParentLinker.haveChipUnder, curParentLinker.GetNeighboursInfo(dough.rootChip.Pos)); 
				List<SpriteRenderer> newObjs = curParentLinker.GetActiveObjects(curParentLinker.haveChipUnder, curParentLinker.GetNeighboursInfo(IPoint.NAN)); 
				
				
				AddConnectors(curParentLinker, newObjs);

				
				// New sprites that are neither connectors nor inner corners fade with Progress;
				// new inner corners join the slow group instead.
				spritesToShow_parents.AddRange(newObjs
					.Where(a => !curObjs.Contains(a) && !curParentLinker.Connectors.Contains(a) && !curParentLinker.InnerCorners.Contains(a)));
				spritesToShowSlow.AddRange(newObjs
					.Where(a => !curObjs.Contains(a) && !curParentLinker.Connectors.Contains(a) && curParentLinker.InnerCorners.Contains(a)));

	
				// Each parent after the first gets a cloned linker at the new cell, and its start
				// position is that parent's position.
				if (i != 0)
				{
					var visual = dough.GetLinker().gameObject.Inst().GetComponent<DoughObjectLinker>();
					visuals.Add(visual);
					
					visual.InitObjsCollection();
					visual.RootChip = dough.rootChip;
					visual.SetPos(dough.rootChip.Pos);
					visual.gameObject.SetActive(true);
					visual.UpdateVisual();

					visual.InnerCorners.Do_iter(child =>
					{
						if (!innerCorners.Any(a => a.sprite == child))
							innerCorners.Add(new FreezedPart(child));
					});

					// Added in the same order as visuals, so the two lists stay index-aligned.
					startPositions.Add(curParentDough.GameObject.transform.position);
					AddSpritesToShow(visual, curParentDough.rootChip.Pos);
				}
			}
			
			
			
			
			
			diagonalDoughs = M3Core.Instance.OnGridStableManagers.DoughManager.GetNeighbourDoughs(dough.rootChip.Pos, true);
			// These are the neighbours from the diagonal query that are not parents. They get no
			// moving clone, only sprite fades, and they also fade out sprites that are in curObjs
			// but not in newObjs.
			diagonalDoughs = diagonalDoughs.Where(a => !parentDoughs.Contains(a)).ToList();
			
			foreach (var curDiagonalDough in diagonalDoughs)
			{
				DoughObjectLinker curDiagonalDoughLinker = curDiagonalDough.GetLinker();
				List<SpriteRenderer> curObjs = curDiagonalDoughLinker.GetActiveObjects(curDiagonalDoughLinker.haveChipUnder, curDiagonalDoughLinker.GetNeighboursInfo(dough.rootChip.Pos)); 
				List<SpriteRenderer> newObjs = curDiagonalDoughLinker.GetActiveObjects(curDiagonalDoughLinker.haveChipUnder, curDiagonalDoughLinker.GetNeighboursInfo(IPoint.NAN)); 
				
				spritesToShow_parents.AddRange(newObjs
					.Where(a => !curObjs.Contains(a) && !curDiagonalDoughLinker.Connectors.Contains(a) && !curDiagonalDoughLinker.InnerCorners.Contains(a)));
				spritesToShowSlow.AddRange(newObjs
					.Where(a => !curObjs.Contains(a) && !curDiagonalDoughLinker.Connectors.Contains(a) && curDiagonalDoughLinker.InnerCorners.Contains(a)));

				AddConnectors(curDiagonalDoughLinker, newObjs);
				
				spritesToHide_parents.AddRange(curObjs.Where(a => !newObjs.Contains(a)));
			}
			
			
			
			
			// Until OnUpdate runs, each linker sits at its parent's position.
			for (int i = 0; i < visuals.Count; i++)
				visuals[i].transform.position = startPositions[i];
			
			dough.GameObject.SetActive(true);
			
			spritesToShow_main.Do_iter(a =>
			{
				// Each sprite starts fully transparent and one unit nearer in z; OnExit adds that
				// unit back.
				a.color = new Color(1f, 1f, 1f, 0f);
				a.gameObject.SetActive(true);
				a.gameObject.transform.localPosition += new Vector3(0f,0f,-1f);
			});

			connectors.Do_iter(a =>
			{
				a.sprite.color = new Color(1f, 1f, 1f, 0f);
				a.sprite.gameObject.SetActive(true);
			});

			spritesToShowSlow.Do_iter(a =>
			{
				a.color = new Color(1f, 1f, 1f, 0f);
				a.gameObject.SetActive(true);
				a.gameObject.transform.localPosition += new Vector3(0f,0f,-1f);
			});

			// Only sprites whose local z is not close to 0 are faded out. Sprites at z 0 are
			// dropped from the group and left untouched.
			spritesToHide_parents = spritesToHide_parents
				.Where(a => !Mathf.Approximately(a.transform.localPosition.z, 0f)).ToList();
			
			spritesToHide_parents.Do_iter(a => a.color = new Color(1f, 1f, 1f, 1f));
			
			spritesToShow_parents.Do_iter(a =>
			{
				a.color = new Color(1f, 1f, 1f, 0f);
				a.gameObject.SetActive(true);
				// Shifted half a unit forward, less than the one-unit shift of the new dough's
				// sprites; OnExit restores the half unit.
				a.gameObject.transform.localPosition += new Vector3(0f,0f,-.5f);
			});
		}

		private void AddConnectors(DoughObjectLinker linker, List<SpriteRenderer> objs)
		{
			// Any connector in objs is taken from the new dough's own linker, but from other
			// linkers only when it is not already active there. The Any check keeps one
			// FreezedPart per sprite.
			foreach (var curConnector in objs
				.Where(a => linker.Connectors.Contains(a) && (linker == dough.GetLinker() || !linker.activeObjects.Contains(a))).ToList())	
				if (!connectors.Any(a => a.sprite == curConnector))
					connectors.Add(new FreezedPart(curConnector));
		}

		/// <summary>
		/// Splits a linker's active sprites into main, slow and connector groups. The slow group
		/// holds the inner corners, plus the corner sprites on the side facing the parent for each
		/// dough found beside the parent. For example, with the parent at (2,3) and the linker at
		/// (3,3), the direction is RIGHT, and a dough at (2,2) adds LeftTopObjs.
		/// </summary>
		private void AddSpritesToShow(DoughObjectLinker linker, IPoint parentPos)
		{
			var objs = linker.GetActiveObjects(linker.haveChipUnder, linker.GetNeighboursInfo(IPoint.NAN));
			var slowObjs = new List<SpriteRenderer>();
			
			var direction = GetDirection(parentPos, linker.Pos);

			if (direction == Direction.LEFT)
			{
				if (HaveDoughAt(parentPos.X, parentPos.Y - 1)) 
					slowObjs.AddRange(linker.RightTopObjs);
				
				if(HaveDoughAt(parentPos.X, parentPos.Y + 1))
					slowObjs.AddRange(linker.RightBottomObjs);
			}
			else if (direction == Direction.TOP)
			{
				if (HaveDoughAt(parentPos.X - 1, parentPos.Y))
					slowObjs.AddRange(linker.LeftBottomObjs);
				
				if(HaveDoughAt(parentPos.X + 1, parentPos.Y))
					slowObjs.AddRange(linker.RightBottomObjs);
			}
			else if (direction == Direction.RIGHT)
			{
				if (HaveDoughAt(parentPos.X, parentPos.Y - 1)) 
					slowObjs.AddRange(linker.LeftTopObjs);
				
				if(HaveDoughAt(parentPos.X, parentPos.Y + 1))
					slowObjs.AddRange(linker.LeftBottomObjs);
			}
			else // BOT
			{
				if (HaveDoughAt(parentPos.X - 1, parentPos.Y))
					slowObjs.AddRange(linker.LeftTopObjs);
				
				if(HaveDoughAt(parentPos.X + 1, parentPos.Y))
					slowObjs.AddRange(linker.RightTopObjs);
			}

			slowObjs.AddRange(linker.InnerCorners);
			
			spritesToShow_main.AddRange(objs.Where(a => !slowObjs.Contains(a) && !linker.Connectors.Contains(a)));
			spritesToShowSlow.AddRange(objs.Where(a => slowObjs.Contains(a) && !linker.Connectors.Contains(a)));
			
			AddConnectors(linker, objs);
		}

		

		/// <summary>
		/// Picks the axis with the larger difference, and ties go horizontal. For example,
		/// (1,1)-&gt;(2,4) gives xDif 1 and yDif 3; since 1 &lt; 4 the result is DOWN. Equal points
		/// give LEFT.
		/// </summary>
		Direction GetDirection(IPoint pos1, IPoint pos2)
		{
			int xDif = Mathf.Abs(pos1.X - pos2.X);
			int yDif = Mathf.Abs(pos1.Y - pos2.Y);

			if (xDif >= yDif)
			{
				if (pos1.X < pos2.X)
					return Direction.RIGHT;
				return Direction.LEFT;
			}

			if (pos1.Y < pos2.Y)
				return Direction.DOWN;

			return Direction.TOP;
		}

		bool HaveDoughAt(int x, int y)
		{
			return M3Core.Instance.OnGridStableManagers.DoughManager.DoughExists(x, y);
		}

		protected override void DoOnEnter()
		{
		}

		public override void OnUpdate()
		{
			// A linear slide from each start position to endPos. The null check skips linkers that
			// Unity has already destroyed.
			for (int i = 0; i < visuals.Count; i++)
				if (visuals[i] != null)
					visuals[i].transform.position = Vector3.Lerp(startPositions[i], endPos, Progress);
			
			spritesToShow_main.RemoveAll(a => a == null);
			spritesToShowSlow.RemoveAll(a => a == null);
			connectors.RemoveAll(a => a == null);
			
			spritesToHide_parents.RemoveAll(a => a == null);
			spritesToShow_parents.RemoveAll(a => a == null);
			
			spritesToShow_main.Do_iter(a => a.color = new Color(1, 1, 1, Progress));

			// The slow group waits for half the duration, then ramps up with a 0.2 head start. For
			// example, Progress 0.75 gives 0.25/0.5 + 0.2 = 0.7.
			var spawnProgress = 0.5f;
			
			if (Progress > spawnProgress)
			{
				float slowProgress = (Progress - spawnProgress) / (1f - spawnProgress) + 0.2f;
				spritesToShowSlow.Do_iter(a => a.color = new Color(1, 1, 1, slowProgress));
			}

			// Connectors fade in over the last fifth of the duration. For example, Progress 0.9
			// gives 0.1/0.2 = 0.5.
			var connectorsProgress = 0.8f;
			
			if (Progress > connectorsProgress)
			{
				float curProgress = (Progress - connectorsProgress) / (1f - connectorsProgress);
				connectors.Do_iter(a => a.sprite.color = new Color(1, 1, 1, curProgress));
			}

			spritesToHide_parents.Do_iter(a => a.color = new Color(1, 1, 1, 1f - Progress));
			
			spritesToShow_parents.Do_iter(a => a.color = new Color(1, 1, 1, Progress));
		}

		public override void OnExit()
		{
			spritesToShow_main.RemoveAll(a => a == null);
			spritesToShowSlow.RemoveAll(a => a == null);
			connectors.RemoveAll(a => a == null);
			
			spritesToHide_parents.RemoveAll(a => a == null);
			spritesToShow_parents.RemoveAll(a => a == null);
			
			// Removes the one-unit z offset that the constructor added.
			spritesToShow_main.Do_iter(a => a.gameObject.transform.localPosition += new Vector3(0f,0f,1f));
			spritesToShowSlow.Do_iter(a => a.gameObject.transform.localPosition += new Vector3(0f,0f,1f));
			

			spritesToShow_parents.Do_iter(a =>
			{
				a.color = new Color(1f, 1f, 1f, 0f);
				a.gameObject.SetActive(true);
				a.gameObject.transform.localPosition += new Vector3(0f, 0f, .5f);
			});

			// Detached sprites go back under their recorded parent at their old local position,
			// and sprites captured without a parent are destroyed.
			connectors.Do_iter(a =>
			{
				if (a.parent == null)
					UnityEngine.Object.Destroy(a.sprite.gameObject);
				else
				{
					a.sprite.transform.parent = a.parent;
					a.sprite.transform.localPosition = a.localPosition;
				}
			});
			
			innerCorners.Do_iter(a =>
			{
				if (a.parent == null)
					UnityEngine.Object.Destroy(a.sprite.gameObject);
				else
				{
					a.sprite.transform.parent = a.parent;
					a.sprite.transform.localPosition = a.localPosition;
				}
			});

			for (int i = 0; i < visuals.Count; i++)
				if (visuals[i] != null)
				{
					visuals[i].transform.position = endPos;
					visuals[i].transform.localScale = Vector3.one;
				}

			// Starts at 1 because index 0 is the dough's own linker, which must survive.
			for (int i = 1; i < visuals.Count; i++)
				UnityEngine.Object.Destroy(visuals[i].gameObject);
			
			// Resets the transform and rebuilds the visual now that the dough sits in its own
			// cell.
			dough.GameObject.transform.localPosition = Vector3.zero;
			dough.GameObject.transform.localScale = Vector3.one;
			dough.UpdateVisual();
			
			dough.GetLinker().SetMaskInteraction(false);
			dough.GetLinker().mask.enabled = true;
			
			
			//спрайты добавленного дока подняты над майн канвасом пачти на 1 по z!
			
			
			M3Core.Instance.OnGridStableManagers.DoughManager.GetNeighbourDoughs(dough.rootChip.Pos, true).Do_iter(a =>
			{
				// Each neighbour dough returned by the true query rebuilds its visual against the
				// finished dough.
				a.UpdateVisual();
			});
		}
	}
}
