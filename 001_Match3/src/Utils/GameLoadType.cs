namespace Utils
{
    // как запускается игра: обычно, только match-3, редактор уровней, экспедиции, читы/бот
    public enum GameLoadType
    {
        NORMAL,
        MATCH3_ONLY,
        LEVEL_EDITOR,
        EXPEDITIONS,
        AUTOOPEN_ALL_M3_LEVELS,
        BOT_PLAY_ALL_LEVELS,
    }
}
