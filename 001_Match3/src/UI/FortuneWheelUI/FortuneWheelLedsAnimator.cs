using System.Collections.Generic;
using UnityEngine;

namespace UI.FortuneWheelUI
{
    /// <summary>
    /// The lights round the wheel: while running, every other light is lit and the pattern shifts each Interval,
    /// Speed times as fast (the wheel sets it from its own speed); stopped, all are lit.
    /// </summary>
    public class FortuneWheelLedsAnimator : MonoBehaviour
    {
        public List<GameObject> Leds = new List<GameObject>();
        public float Interval = 0.1f;
        public float Speed = 1f;

        private bool _running;
        private float _time;

        public void Run()
        {
            _running = true;
            _time = 0f;
            Speed = 1f;
        }

        public void Stop()
        {
            _running = false;
            foreach (var led in Leds)
            {
                led.SetActive(true);
            }
        }

        private void Update()
        {
            if (!_running)
            {
                return;
            }

            _time += Time.deltaTime * Speed;
            var step = Mathf.FloorToInt(_time / Interval);
            for (int i = 0; i < Leds.Count; i++)
            {
                Leds[i].SetActive((i + step) % 2 == 0);
            }
        }
    }
}
