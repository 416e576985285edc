using System.Collections;
using TMPro;
using UnityEngine;

namespace UI.DialoguesUI
{
    /// Types its text out a character at a time, as a console would, from the text it holds when Animate is called.
    public class TextConsoleSimulator : MonoBehaviour
    {
        public float CharactersPerSecond = 40f;

        private TMP_Text _text;
        private Coroutine _routine;
        private string _full;
        private string _shown;

        public void Animate()
        {
            if (_text == null)
                _text = GetComponent<TMP_Text>();

            if (_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
                if (_text.text == _shown)
                    _text.text = _full;
            }

            _full = _text.text ?? "";
            if (isActiveAndEnabled)
                _routine = StartCoroutine(Reveal());
        }

        private IEnumerator Reveal()
        {
            for (var count = 0f; count < _full.Length; count += Time.deltaTime * CharactersPerSecond)
            {
                _text.text = _shown = _full.Substring(0, (int)count);
                yield return null;
            }

            _text.text = _full;
            _routine = null;
        }
    }
}
