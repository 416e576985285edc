using UnityEngine;

namespace UI.Match3Main.SettingsPanel
{
    /// <summary>The match-3 screen's fold-out settings panel: open or closed; the screen closes it on a tap elsewhere or the back key.</summary>
    public class SettingsPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _content;

        public bool IsOpened { get; private set; }

        /// <summary>A new level starts with the panel closed.</summary>
        public void Initialize(GameSession gameSession)
        {
            SetPanelState(false);
        }

        public void SetPanelState(bool opened)
        {
            IsOpened = opened;
            if (_content != null)
            {
                _content.SetActive(opened);
            }
        }
    }
}
