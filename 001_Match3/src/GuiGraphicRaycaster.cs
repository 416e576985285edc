/*
 * Filters and extends UI raycasting for one screen. On each Raycast call the base GraphicRaycaster
 * appends hits, then hits on ignored layers are dropped. Next it records whether a UI-layer child
 * of ThisScreen is under the pointer and removes children the screen refuses clicks on. On a
 * button press it reports the click to the screen. ThisScreen's IsUiTouched flag is the shared
 * state: it is updated on every raycast and cleared on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using Utils;

public class GuiGraphicRaycaster : GraphicRaycaster
{
	public UiBase ThisScreen;
	
	private int _uiMask;
	private int _ignoreMask;
	private bool _blocked;
	private int _customPiority;

	public override int priority
	{
		get { return _customPiority; }
	}

	protected override void Awake()
	{
		base.Awake();
		// Masks are built once here, and every later layer check in Raycast depends on them.
		if (_uiMask == 0)
		{
			_uiMask = LayerMask.GetMask("UI") | LayerMask.GetMask("UICamera");
		}

		if (_ignoreMask == 0)
		{
			_ignoreMask = LayerMask.GetMask("Ignore Raycast");
		}
	}

	private void SetBlocker(bool blocker)
	{
		// A screen that does not block touches is never reported as touched, whatever lies under
		// the pointer.
		if (ThisScreen != null && !ThisScreen.IsBlockingTouches)
		{
			blocker = false;
		}

		_blocked = blocker;
		
		if (ThisScreen != null)
		{
			ThisScreen.IsUiTouched = _blocked;
		}
	}

	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
	{
		if (!EventSystemController.EventSystem.enabled)
		{
			return;
		}
		
		// Remember where this raycaster's hits start, so only they are filtered and results
		// already in the list stay untouched.
		int ignoredStart = resultAppendList.Count;
		base.Raycast(eventData, resultAppendList);
		RemoveIgnoredLayers(resultAppendList, ignoredStart);
		// Blocking is checked before the screen filter, so a child later removed as unclickable
		// still marks the screen as touched.
		CheckIfBlocked(eventData, resultAppendList);
		RemoveElementsByScreenFilter(resultAppendList);
		HandleScreenClickHandlers(eventData, resultAppendList);
	}
	
	private bool HaveChildUnderPointer(List<RaycastResult> list, bool checkMask = false)
	{
		for (int i = 0; i < list.Count; i++)
		{
			RaycastResult item = list[i];
			if (ThisScreen != null && item.gameObject != null && item.gameObject.transform != null)
			{
				if (!checkMask || CheckUIMask(item.gameObject))
				{
					//если под курсором лежит объект из детей этого экрана
					if (item.gameObject.transform.HasParent(ThisScreen.transform))
					{
						return true;
					}
				}
			}
		}

		return false;
	}
	
	private void RemoveIgnoredLayers(List<RaycastResult> list, int startInd)
	{
		for (int i = startInd; i < list.Count; i++)
		{
			if (IsIgnored(list[i]))
			{
				list.RemoveAt(i);
				// Step back after RemoveAt so the shifted element is checked: with [a, b, c] and b
				// ignored at i = 1, i becomes 0, then 1 again for c.
				i--;
				continue;
			}
		}
	}
	
	private void CheckIfBlocked(PointerEventData eventData, List<RaycastResult> list)
	{
		if (HaveChildUnderPointer(list, true))
		{
			SetBlocker(true);
		}
		else
		{
			SetBlocker(false);
		}
	}
	
	private void RemoveElementsByScreenFilter(List<RaycastResult> list)
	{
		if (ThisScreen != null)
		{
			list.RemoveAll(a => a.gameObject != null
				&& a.gameObject.transform.HasParent(ThisScreen.transform)
				&& !ThisScreen.CanClickOnChildElement(a.gameObject));
		}
	}

	private void HandleScreenClickHandlers(PointerEventData eventData, List<RaycastResult> list)
	{
		if (ThisScreen == null)
		{
			return;
		}
		
		// Runs only on the frame the pointer's button goes down; the InputButton value is used as
		// the mouse button index.
		if (Input.GetMouseButtonDown((int) eventData.button))
		{
			bool haveChildUnderPointer = HaveChildUnderPointer(list);
			GameObject hit = null;
			foreach (RaycastResult variable in list)
			{
				// The first result in list order that is on a UI layer under this screen becomes
				// the hit.
				if (CheckUIMask(variable) && variable.gameObject.transform.HasParent(ThisScreen.transform ))
				{
					hit = variable.gameObject;
					if (haveChildUnderPointer)
					{
						ThisScreen.OnClickedOnChildElement(hit);
					}
					break;
				}
			}

			if (hit == null)
			{
				ThisScreen.OnClickedNotOnChildElement();
			}
		}
	}

	private bool IsIgnored(RaycastResult raycastResult)
	{
		return raycastResult.gameObject == null || CheckMask(raycastResult.gameObject.layer, _ignoreMask);
	}

	private bool CheckUIMask(RaycastResult raycastResult)
	{
		return CheckUIMask(raycastResult.gameObject);
	}

	private bool CheckUIMask(GameObject gameObject)
	{
		return gameObject != null && CheckUIMask(gameObject.layer);
	}

	private bool CheckUIMask(int layer)
	{
		return CheckMask(layer, _uiMask);
	}
	
	private bool CheckMask(int layer, int mask)
	{
		// Tests the layer's bit: layer 5 gives 1 << 5 = 32, which matches any mask with bit 32
		// set.
		return ((1 << layer) & mask) != 0;
	}

	public void SetPriority(int priority)
	{
		_customPiority = priority;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Clear the flag so the screen does not stay marked as touched while this raycaster is
		// off.
		if (ThisScreen != null)
		{
			ThisScreen.IsUiTouched = false;
		}
	}
}
