using UnityEngine;
using Utils;

namespace Match3
{
    // луч молнии от start до end: вытянут между точками, дрожит поперёк и по истечении Lifetime возвращается в кэш
    public class LightningBeamWiggler : MonoBehaviour
    {
        public Transform Beam;
        public float WiggleAmplitude = 0.1f;
        public float Lifetime = 0.5f;

        private Vector3 _start;
        private Vector3 _end;
        private float _time;
        private bool _playing;

        public void Play(Vector3 start, Vector3 end)
        {
            _start = start;
            _end = end;
            _time = 0f;
            _playing = true;
            Place(0f);
        }

        private void Update()
        {
            if (!_playing)
                return;

            _time += Time.deltaTime;
            if (_time >= Lifetime)
            {
                _playing = false;
                var reusable = GetComponentInParent<ReusableObject>();
                if (reusable != null)
                    reusable.ReturnToCache();
                else
                    gameObject.SetActive(false);
                return;
            }
            Place(Random.Range(-WiggleAmplitude, WiggleAmplitude));
        }

        private void Place(float offset)
        {
            var target = Beam != null ? Beam : transform;
            var diff = _end - _start;
            var normal = new Vector3(-diff.y, diff.x, 0f).normalized;
            target.position = (_start + _end) / 2f + normal * offset;
            target.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
            target.localScale = new Vector3(diff.magnitude, target.localScale.y, target.localScale.z);
        }
    }
}
