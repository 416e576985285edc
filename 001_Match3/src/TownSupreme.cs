using System.Collections.Generic;
using EventHandlers;
using Events.UIEvents;
using Events.UIEvents.Town;
using Town;
using UI;
using UI.TownMainUI;
using Welrafen.MCMU.Managers.Messages;

// состояние игры «город»: мир с постройками, ввод города и цепочка событий при входе
public class TownSupreme : GameStateBase
{
    private static GameSession _welcomedSession;

    public readonly TownViewSystem TownViewSystem = new TownViewSystem();

    private readonly EventHandlersContainer _townHandlers;
    private TownStateInputBase _input;

    public TownSupreme(GameSession gs) : base(gs)
    {
        _townHandlers = new EventHandlersContainer(new List<IEventHandler>
        {
            new SetTownInputHandler(this),
            new SetWorldHandler(TownViewSystem),
            new DBG_SetWorldHandler(TownViewSystem),
            new AnimateCurrentOpenBuildingHandler(TownViewSystem),
            new OpenBuildingHandler(TownViewSystem),
            new ShowWorldDialogueHandler(),
            new SetWidgetStateHandler(),
            new EventHandlers.Stories.LoadStoriesHandler()
        });
    }

    public void SetInput(TownStateInputBase input)
    {
        _input = input;
        _input?.OnEnable();
    }

    public override void OnEnter()
    {
        // худ города (из контейнера окон сцены города) показан до цепочки города
        ScreenUIBase.InitializeAndShow<TownMainUI>(GameSession).SetVisibility(true);
        var chain = GameSession.EventChainManager.EventsChain;
        if (_welcomedSession != GameSession)
        {
            _welcomedSession = GameSession;
            EventChainAggregator.FromWelcome(chain, GameSession);
        }
        EventChainAggregator.FromTown(chain, GameSession, this);
        GameSession.EventChainManager.ExecuteChain();

        PlayMusic();
    }

    public override void OnUpdate()
    {
        _input?.Update();
        GameSession.EventChainManager.OnUpdate();
    }

    public override void OnExit()
    {
        _input = null;
        GameSession.EventChainManager.Clear();
    }

    protected override void OnUiEvent(UIEventBase e)
    {
        BaseOnUiEvent(e);
        _townHandlers.Handle(GameSession, e);
        GameSession.EventChainManager.OnUIEvent(e);
    }

    public override bool IsMessageAllowed(MessageType messageType)
    {
        return messageType == MessageType.LIVE_REQUEST_MESSAGE
               || messageType == MessageType.LIVE_RECEIVED_MESSAGE;
    }

    public override void PlayMusic()
    {
        GameSession.SoundController.PlayMusic(AudioClipName.town, true, true, false);
    }
}
