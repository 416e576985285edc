/*
 * Marks startup and loading milestones as action events. The action type is one of the step names
 * below, and the optional custom parameter defaults to empty. Rows built by
 * BaseActionStatsManager.GetParameters leave out an empty custom parameter.
 */
namespace Analytics.Events
{
    public class ApplicationLoadingEvent : BaseActionEvent
    {
        /// <summary>
        /// These values are bare snake_case strings, unlike the class-prefixed constants of the
        /// other event types.
        /// </summary>
        public const string START_APP = "start";
        public const string START_DATA_LOADING = "start_data_loading";
        public const string GAMEDATA_LOADED = "gamedata_loaded";
        public const string LOCALIZATIONS_LOADED = "localizations_loaded";
        public const string LEVELS_LOADED = "levels_loaded";
        public const string PROGRESS_LOADED = "progress_loaded";
        public const string GAMEDATA_PROCESSED = "gamedata_processed";
        public const string LOCALIZATIONS_PROCESSED = "localizations_processed";
        public const string LEVELS_PROCESSED = "levels_processed";
        public const string PROGRESS_PROCESSED = "progress_processed";
        public const string ALL_DATA_GOT = "all_data_got";
        public const string FB_INIT_STARTED = "fb_init_started";
        public const string FB_LOADING_STARTED = "fb_loading_started";
        public const string FB_LOADED = "fb_loaded_started";
        public const string FB_INITED = "fb_inited";
        public const string TOWN_STATE_LOADED = "town_state_loaded";
        public const string PLAY_PRESSED = "play_pressed";
        public const string FACEBOOK_LOGIN_PRESSED = "fb_login_pressed";
        public const string FIRST_LEVEL_STARTED = "first_level_started";
        public const string FIRST_LEVEL_FINISHED = "first_level_finished";
        
        /// <summary>
        /// The level is passed as 0 for every loading step.
        /// </summary>
        public ApplicationLoadingEvent(string actionType, string customParam = "") : base(actionType, 0, customParam)
        {
        }
    }
}
