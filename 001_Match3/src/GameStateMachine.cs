// машина состояний игры: отладочные переключатели, которые ставит меню читов
public static class GameStateMachine
{
    // часы игры идут на неделю вперёд (TimeHelper)
    public static bool DEBUG_FastTimeFlow;
}
