/*
 * Holds the expedition's shared state and every manager, and is the hub through which they talk.
 * Init builds the managers against this session, sets the order in which they receive events and
 * initialises them. SendEvent forwards each event first to the UI event manager, then to the
 * handler list in that order. Update ticks the managers that need per-frame work, and Dispose
 * tears everything down and drops the references.
 */
using System.Collections.Generic;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Narrative;
using Expeditions.Narrative.Quests;
using Expeditions.Palette;
using Expeditions.Resources;
using Expeditions.Tutorial;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.UI.WidgetsScreen;
using Events.UIEvents;

namespace Expeditions.Managers
{
    public class ExpeditionSession
    {
        /// <summary>
        /// Set in the constructor and cleared only by Dispose.
        /// </summary>
        public ExpeditionModel ExpeditionModel { get; private set; }

        public EEMapResources MapResources { get; set; }

        public EEMapData MapData { get; set; }
        /// <summary>
        /// Must be assigned before Init, which reads its palette table, grid, map and camera.
        /// </summary>
        public EEMapHolder MapView;
        public EEPaletteTable PaletteTable;
        public WidgetsScreenUI WidgetsScreen;
        public ResourcesManager ResourcesManager;
        public ObjectsManager ObjectsManager;
        public ExplorationManager ExplorationManager;
        public CloudsManager CloudsManager;
        public VisualManager VisualManager;
        public SortingManager SortingManager;
        public ExplorationEventDispatcher ExplorationEventDispatcher;
        public ObjectsStatesManager ObjectsStatesManager;
        public DynamiteManager DynamiteManager;
        public InputManager InputManager;
        public FindManager FindManager;
        public WidgetsManager WidgetsManager;
        public CameraManager CameraManager;
        public DestructionManager DestructionManager;
        public ChestsManager ChestsManager;
        public NPCManager NpcManager;
        public TutorialManager TutorialManager;
        public QuestsManager QuestsManager;
        public CharacterController CharacterController;
        public DialoguesManager DialoguesManager;
        public SoundsManager SoundsManager;
        public BuildingsManager BuildingsManager;

        private List<ExpeditionManagerBase> _eventHandlers;

        public ExpeditionSession(ExpeditionModel expeditionModel)
        {
            ExpeditionModel = expeditionModel;
            // Gives the model a back-reference to this session.
            expeditionModel.SetExpeditionSession(this);
        }


        public void Init()
        {
            // Read first because VisualManager and SortingManager are built with it.
            PaletteTable = MapView.EEPaletteTable;

            ResourcesManager = new ResourcesManager(this);
            ObjectsManager = new ObjectsManager(this);
            ExplorationManager = new ExplorationManager(this);
            CloudsManager = new CloudsManager(this);
            VisualManager = new VisualManager(this, MapView, PaletteTable);
            // Needs ObjectsManager.CurrentObjects, so it must be created after ObjectsManager.
            SortingManager = new SortingManager(MapView.Grid, ObjectsManager.CurrentObjects, PaletteTable);
            ObjectsStatesManager = new ObjectsStatesManager(this);
            DynamiteManager = new DynamiteManager(this);
            FindManager = new FindManager(this);
            InputManager = new InputManager(this);
            CameraManager = new CameraManager(this);
            WidgetsManager = new WidgetsManager(this);
            DestructionManager = new DestructionManager(this);
            ChestsManager = new ChestsManager(this);
            BuildingsManager = new BuildingsManager(this);
            
            CharacterController = new CharacterController(this);
            QuestsManager = new QuestsManager(this);
            NpcManager = new NPCManager(this);
            TutorialManager = new TutorialManager(this);
            DialoguesManager = new DialoguesManager(this);
            // Receives the game's sound controller and the template id from the model.
            SoundsManager = new SoundsManager(this, ExpeditionModel.GameSession.SoundController, ExpeditionModel.TemplateID);

            ExplorationEventDispatcher = new ExplorationEventDispatcher(this);

            // This list decides which managers SendEvent reaches and in what order.
            // TutorialManager sees every event first and can stop it from going further.
            _eventHandlers = new List<ExpeditionManagerBase>()
            {
                TutorialManager,
                CameraManager,
                VisualManager,
                ResourcesManager,
                ObjectsManager,
                ExplorationManager,
                CloudsManager,
                SortingManager,
                ExplorationEventDispatcher,
                ObjectsStatesManager,
                DynamiteManager,
                FindManager,
                InputManager,
                WidgetsManager,
                DestructionManager,
                ChestsManager,
                BuildingsManager,
                NpcManager,
                CharacterController,
                DialoguesManager,
                SoundsManager
            };

            // These calls run only after every manager exists, so any Init can reach the other
            // managers through the session.
            CameraManager.Init();
            VisualManager.Init();
            ResourcesManager.Init();
            ObjectsManager.Init();
            ExplorationManager.Init();
            CloudsManager.Init();
            SortingManager.Init();
            ResourcesManager.Init();
            ObjectsStatesManager.Init();
            DynamiteManager.Init();
            FindManager.Init();
            InputManager.Init();
            WidgetsManager.Init();
            DestructionManager.Init();
            ChestsManager.Init();
            BuildingsManager.Init();
            SoundsManager.Init();
            ExplorationEventDispatcher.Init();
            CharacterController.Init();
            NpcManager.Init();
            DialoguesManager.Init();
            
            // Without a saved zoom, the config default is written into the expedition data, so
            // ExpeditionData.Zoom always holds the value the camera is given.
            if (!ExpeditionModel.ExpeditionData.HaveSavedZoom)
            {
                ExpeditionModel.ExpeditionData.Zoom = ExpeditionModel.ExpeditionConfig.DefaultZoom;
            }

            MapView.CameraBehaviour.Camera.SetZoom(ExpeditionModel.ExpeditionData.Zoom);
            // The callback turns camera movement into a CameraMoved event through SendEvent.
            MapView.CameraBehaviour.Camera.Initialize(() => { SendEvent(new CameraMoved()); });
        }


        public void SendEvent(ExpeditionEvent e)
        {
            // The UI side is notified before any manager, even when a manager then stops the
            // dispatch.
            UIEventManager.OnEvent(new ExpeditionEventWrapper(e));
            
            foreach (var handler in _eventHandlers)
            {
                // A false return ends dispatch for this event, and managers after it are skipped.
                if (!handler.OnEvent(e))
                {
                    break;
                }
            }
        }

        public void Update()
        {
            // The null checks make Update do nothing before Init and after Dispose, which nulls
            // these fields.
            InputManager?.OnUpdate();
            CloudsManager?.Update();
            SoundsManager?.Update();
        }

        public void Dispose()
        {
            MapView.Map.Clear();
            MapView.Dispose();
            // Removing the camera callback stops CameraMoved from being sent into a session that
            // is being torn down.
            MapView.CameraBehaviour.Camera.Initialize(null);
            // With the list emptied first, events raised while managers dispose reach only the UI
            // side.
            _eventHandlers.Clear();
            ResourcesManager.Dispose();
            ResourcesManager = null;
            ObjectsManager.Dispose();
            ObjectsManager = null;
            ExplorationManager.Dispose();
            ExplorationManager = null;
            CloudsManager.Dispose();
            CloudsManager = null;
            VisualManager.Dispose();
            VisualManager = null;
            SortingManager.Dispose();
            SortingManager = null;
            ExplorationEventDispatcher.Dispose();
            ExplorationEventDispatcher = null;
            ObjectsStatesManager.Dispose();
            ObjectsStatesManager = null;
            DynamiteManager.Dispose();
            DynamiteManager = null;
            InputManager.Dispose();
            InputManager = null;
            FindManager.Dispose();
            FindManager = null;
            WidgetsManager.Dispose();
            WidgetsManager = null;
            CameraManager.Dispose();
            CameraManager = null;
            DestructionManager.Dispose();
            DestructionManager = null;
            ChestsManager.Dispose();
            ChestsManager = null;
            BuildingsManager.Dispose();
            BuildingsManager = null;
            NpcManager.Dispose();
            NpcManager = null;
            TutorialManager.Dispose();
            TutorialManager = null;
            QuestsManager.Dispose();
            QuestsManager = null;
            CharacterController.Dispose();
            CharacterController = null;
            DialoguesManager.Dispose();
            DialoguesManager = null;
            SoundsManager.Dispose();
            SoundsManager = null;
            _eventHandlers = null;
            ExpeditionModel = null;
            MapResources = null;
            MapData = null;
            MapView = null;
            PaletteTable = null;
            WidgetsScreen = null;
        }

        public void PlayMusic()
        {
            SoundsManager.PlayMusic();
        }
        
        public void PlaySounds()
        {
            SoundsManager.PlaySounds();
        }
    }

}
