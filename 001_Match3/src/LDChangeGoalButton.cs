/*
 * Runs the next-goal callback on a left-button release and the previous-goal callback on a
 * right-button release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LDChangeGoalButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    private Action nextGoal = () => { };
    private Action prevGoal = () => { };

    public void Init(Action prev, Action next)
    {
        prevGoal += prev;
        nextGoal += next;
    }

    /// <summary>
    /// Left empty on purpose: Unity sends pointer-up only to an object that also handles
    /// pointer-down.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            nextGoal();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            prevGoal();
        }
    }
}
