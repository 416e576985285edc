using UnityEngine;

namespace Stories.Behaviour
{
    /// <summary>
    /// A step of a story scene placed on its timeline: the player switches it off at start; when the timeline
    /// switches its object on, it acts on the scene player.
    /// </summary>
    public abstract class StoriesBehaviourBase : MonoBehaviour
    {
        protected StoryScenePlayer Player;

        public void SetPlayer(StoryScenePlayer player)
        {
            Player = player;
        }

        public void SetActivity(bool value)
        {
            gameObject.SetActive(value);
        }

        private void OnEnable()
        {
            if (Player == null)
                return;

            Player.OnBeginBehaviour(this);
            Execute();
            Player.OnCompleteBehaviour(this);
        }

        protected abstract void Execute();
    }
}
