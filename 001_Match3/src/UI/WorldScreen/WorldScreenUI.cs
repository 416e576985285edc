/*
 * World map screen that hosts the air balloon widget, a dialogue bubble and a selector marker.
 * Awake hides all three. Initialize enables the widget, hands it the session and positions it from
 * transform data for the player's current world. A debug set-world event reloads that position and
 * hides the markers. The static InitializeAndShow and Reinitialize give other windows access to
 * the shown screen.
 */
using Weldavo.Core.Helpers;
using Weldavo.Core.Singleton;
using DynamicTransform;
using Events.UIEvents;
using Events.UIEvents.Town;
using Sirenix.OdinInspector;
using Town.Dialogue.View;
using Town.Management;
using UI.Widgets.AirBalloon;
using UnityEngine;

namespace UI.WorldScreen
{
    public class WorldScreenUI : ScreenUIBase, IAlwaysVisibleUI
    {
        public AirBalloonWidgetUI AirBalloonWidget;
        public DynamicTransformBehaviour AirBalloonDynamicTransformBehaviour;
        public DialogueComponentProxy Dialogue;
        public GameObject Selector;

        private void Awake()
        {
            AirBalloonWidget.gameObject.SetActive(false);
            Dialogue.gameObject.SetActive(false);
            HideSelector();
        }

        public void HideSelector()
        {
            Selector.gameObject.SetActive(false);
        }

        public void SetSelector(Vector2 position)
        {
            Selector.gameObject.SetActive(true);
            // The selector takes the given x and y but keeps this screen's own z.
            Selector.transform.position = ((Vector3)position).WithZ(transform.position.z);
        }

        public void SetDialogue(Vector2 position, string key)
        {
            // Deactivating first means every call re-enables the bubble at its new position before
            // Show runs.
            HideDialogue();
            Dialogue.transform.position = ((Vector3)position).WithZ(transform.position.z);
            Dialogue.gameObject.SetActive(true);
            Dialogue.Show(key);
        }

        private void HideDialogue()
        {
            Dialogue.gameObject.SetActive(false);
        }

        public override void Initialize()
        {
            base.Initialize();

            AirBalloonWidget.gameObject.SetActive(true);
            AirBalloonWidget.SetGameSession(GameSession);
            AirBalloonWidget.Initialize();
            InitAirBalloonTransform();
        }

        [Button]
        public void InitAirBalloonTransform()
        {
            // Load receives a path pattern with a {0} slot and the current world's ViewPrefab;
            // Apply then applies the loaded transform data to the balloon.
            AirBalloonDynamicTransformBehaviour.Load("Prefabs/Town/AirBalloonPositions/world_airballoon_data_{0}",
                SOSingleton<WorldsMapping>.Instance.GetWorld(GameSession.PlayerProgress.Match3ProgressState).ViewPrefab);
            AirBalloonDynamicTransformBehaviour.Apply();
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);

            if (e is DBG_SetWorldEvent)
            {
                InitAirBalloonTransform();
                HideSelector();
                HideDialogue();
            }
        }

        /// <summary>
        /// Shows the screen, then reloads the balloon transform and reinitializes the widget.
        /// </summary>
        public static void Reinitialize(GameSession gameSession)
        {
            var worldScreenUI = InitializeAndShow(gameSession);
            worldScreenUI.InitAirBalloonTransform();
            worldScreenUI.AirBalloonWidget.Reinitialize();
        }

        /// <summary>
        /// Typed wrapper over the base's generic InitializeAndShow.
        /// </summary>
        public static WorldScreenUI InitializeAndShow(GameSession gameSession)
        {
            return InitializeAndShow<WorldScreenUI>(gameSession);
        }
    }
}
