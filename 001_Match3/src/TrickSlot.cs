/*
 * Displays one trick slot's inventory and forwards clicks to the trick manager. Initialize
 * resolves the item id for the trick and reads its count, including transient items when free
 * boosters are allowed. It then picks between a free badge, a plus sign or a count. The highlight
 * toggles particle systems only when its state actually changes.
 */
using Weldavo.Core.Extensions;
using LoadableContent.Expeditions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrickSlot : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _countText;
    [SerializeField] private GameObject _countBg;
    [SerializeField] private GameObject _plus;
    [SerializeField] private GameObject _free;
    [SerializeField] private GameObject _highlight;

    private bool _isSelected;
    
    public ExpeditionModel Model { get; set; }

    public void Initialize(GameSession gameSession, string trickId)
    {
        Model = Match3.M3Core.Instance.Match3Context.GetActiveContentModel<ExpeditionModel>();
        string itemId = gameSession.GameData.GetTrickItemId(trickId);
        int count = gameSession.PlayerProgress.Items.GetItemCountWithTransient(itemId, Match3.M3Core.Instance.Match3Context.CanUseFreeBoosters);
        SetCount(count, gameSession, itemId);

        // Clearing first keeps repeated Initialize calls from stacking click handlers.
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(() =>
        {
            gameSession.FSM.State.PlayButtonSound();
            Match3.M3Core.Instance.TrickManager.OnTrickClicked(trickId);
        });
    }

    private void SetCount(int count, GameSession gameSession, string itemId)
    {
        if (_free != null)
        {
            _free.SetActive(false);
            // The free badge replaces the count when free boosters apply and a transient item is
            // held, or when tutorial trick use is free; slots without a _free object skip this
            // check.
            if ((Match3.M3Core.Instance.Match3Context.CanUseFreeBoosters && gameSession.PlayerProgress.Items.GetTransientCount(itemId) > 0) || Match3.M3Core.Instance.TutorialManager.IsTrickUsageFree)
            {
                _free.SetActive(true);
                _plus.SetActive(false);
                _countText.gameObject.SetActive(false);
                _countBg.SetActive(false);
                return;
            }
        }
        _countBg.SetActive(true);
        // Zero or negative counts show the plus sign and leave the count text hidden and
        // unchanged.
        _plus.SetActive(count <= 0);
        _countText.gameObject.SetActive(count > 0);
        
        if (count <= 0) return;
        _countText.text = count.ToString();
    }

    public void SetHighlightState(bool isActive)
    {
        if (_highlight == null) return;

        bool currentState = _highlight.activeSelf;
        _highlight.SetActive(isActive);

        // Only an off-to-on change restarts the particles, clearing first so they start empty; the
        // root's own system is added to the list and null entries are skipped.
        if (isActive && currentState == false)
        {
            var panels = _highlight.GetComponentsInChildren<ParticleSystem>(true).ToList();
            panels.Add(_highlight.GetComponent<ParticleSystem>());

            panels.Do_iter(a =>
            {
                if (a != null)
                {
                    a.Clear();
                    a.Play();
                }
            });
        }

        // Only an on-to-off change stops emission and clears the particles.
        if (!isActive & currentState == true)
        {
            var panels = _highlight.GetComponentsInChildren<ParticleSystem>(true).ToList();
            panels.Add(_highlight.GetComponent<ParticleSystem>());

            panels.Do_iter(a =>
            {
                if (a != null)
                {
                    a.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                }
            });
        }
    }
}
