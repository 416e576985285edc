using Weldavo.Core.ComponentProxy.Common.Text;
using UnityEngine;

namespace Town.Dialogue.View
{
    /// <summary>A speech bubble over the town: its canvas, text, animator and the time it stays shown.</summary>
    public class DialogueComponent : MonoBehaviour
    {
        public Canvas Canvas;
        public LocalizedTextModule Text;
        public Animator Animator;
        public Collider2D Collider2D;
        public float CloseTime = 3f;
    }
}
