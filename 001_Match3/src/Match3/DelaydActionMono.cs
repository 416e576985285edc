/*
 * Runs one delayed action on its own GameObject, which is enabling it, disabling it or destroying
 * it, when the component is enabled or when it is disabled. The inspector fields choose which
 * callback starts the action and how many seconds Unity's Invoke waits before the matching private
 * method runs.
 */
using UnityEngine;

/// <summary>
/// Chooses which lifecycle callback of DelaydActionMono starts the delayed action.
/// </summary>
public enum ActionTriggerType
{
    OnEnable,
    OnDisable
}

/// <summary>
/// The action DelaydActionMono performs on its own GameObject once the delay has passed.
/// </summary>
public enum GameObjectActionType
{
    Enable,
    Disable,
    Destroy
}

namespace Match3
{
    public class DelaydActionMono : MonoBehaviour
    {
        public ActionTriggerType TriggerType;
        public GameObjectActionType ActionType;
        public float Delay;

        private void OnEnable()
        {
            if (TriggerType == ActionTriggerType.OnEnable)
            {
                Action(ActionType, Delay);
            }
        }

        private void OnDisable()
        {
            if (TriggerType == ActionTriggerType.OnDisable)
            {
                Action(ActionType, Delay);
            }
        }


        /// <summary>
        /// CancelInvoke drops every pending Invoke on this component first, so a new trigger
        /// restarts the delay instead of stacking a second call.
        /// </summary>
        private void Action(GameObjectActionType actionType, float delay)
        {
            CancelInvoke();
            switch (actionType)
            {
                case GameObjectActionType.Enable:
                    Invoke(nameof(EnableMe), delay);
                    break;
                case GameObjectActionType.Disable:
                    Invoke(nameof(DisableMe), delay);
                    break;
                case GameObjectActionType.Destroy:
                    Invoke(nameof(DestroyMe), delay);
                    break;
            }
        }

        private void DestroyMe()
        {
            Destroy(gameObject);
        }


        private void EnableMe()
        {
            gameObject.SetActive(true);
        }


        private void DisableMe()
        {
            gameObject.SetActive(false);
        }
    }
}
