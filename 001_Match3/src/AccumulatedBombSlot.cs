/*
 * Shows a fill meter for accumulated progress toward the rainbow blast and plays its glow
 * animations. Initialize must run before OnClick, because it stores the session used for sounds
 * and fetches the expedition model carried by the click event. Update records the glow clip's
 * playing state and time on every frame, so TutorialRestoreAnim can resume the clip from where it
 * was.
 */
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.Expeditions;
using Match3;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AccumulatedBombSlot : MonoBehaviour
{
	public ExpeditionModel Model { get; set; }

	public Image img_progress;

	public Transform icon;

	public Animator animator;

	public Animation animation;

	private float progress;

	private float tutorialAnimTime;

	private bool tutorialAnimIsPlaying;

	private GameSession _gameSession;

	public void Initialize(GameSession gameSession)
	{
		_gameSession = gameSession;
		progress = 0f;
		UpdateVisual();
		Model = M3Core.Instance.Match3Context.GetActiveContentModel<ExpeditionModel>();
	}

	private void UpdateVisual()
	{
		// Clamping applies only to the display: after 0.7 and then 0.6, the stored progress is 1.3
		// while the bar shows full.
		img_progress.fillAmount = Mathf.Clamp01(progress);
	}

	public void AddProgress(float progress)
	{
		this.progress += progress;
		UpdateVisual();
	}

	public void ResetProgress()
	{
		progress = 0f;
		UpdateVisual();
	}

	public Vector2 GetIconPos()
	{
		return ((Component)icon).transform.position;
	}

	[UIAction]
	public void OnClick()
	{
		// Clicks at or above full progress do nothing here; below it, they play sounds and raise
		// the unavailable event.
		if (!(progress >= 1f))
		{
			_gameSession.FSM.State.PlayButtonSound();
			_gameSession.FSM.State.PlayOpenSound();
			UIEventManager.OnEvent(new UnavailableRainbowBlastClickedEvent(Model));
		}
	}

	public void PlayDoubleGlow()
	{
		animator.Play("rainbow_glow_double_ui", 0, 0f);
		animation.Play("rainbow_collector_hit_glow");
	}

	public void PlayGlow()
	{
		animator.Play("rainbow_glow_ui", 0, 0f);
		animation.Play("rainbow_collector_hit_glow");
	}

	public void TutorialRestoreAnim()
	{
		if (tutorialAnimIsPlaying)
		{
			animation["rainbow_collector_hit_glow"].time = tutorialAnimTime;
			animation.Play("rainbow_collector_hit_glow");
		}
	}

	private void Update()
	{
		tutorialAnimIsPlaying = animation.isPlaying;
		tutorialAnimTime = animation["rainbow_collector_hit_glow"].time;
	}
}
