using DG.Tweening;
using LoadableContent.Puzzle.Logic;
using TMPro;
using UnityEngine;

namespace GameEvents.Puzzle.UI
{
    /// <summary>
    /// The bag of coins in the puzzle scene: shows the coins the player holds to open puzzle parts, shakes when a
    /// part is tapped without coins enough, and opens the points window when tapped (its collider takes the tap).
    /// </summary>
    public class BagWidgetUI : MonoBehaviour
    {
        public TMP_Text PointsText;
        public Transform ShakeRoot;
        public float ShakeDuration = 0.5f;
        public float ShakeStrength = 15f;

        private Tweener _shake;

        public void Initialize(PuzzleStateData data)
        {
            PointsText.text = data.Points.ToString();
        }

        public void Shake()
        {
            var root = ShakeRoot != null ? ShakeRoot : transform;
            if (_shake != null && _shake.IsActive())
            {
                return;
            }

            _shake = root.DOShakeRotation(ShakeDuration, ShakeStrength);
        }
    }
}
