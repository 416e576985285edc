/*
 * Describes one UI module to inject: the resource path to load, the id of the root it goes under,
 * and the instance id that tells copies apart. Pixels-per-unit and HUD widget type are optional.
 */
namespace UI.Components.Module
{
    public class ModuleInjection
    {
        public readonly string Path;
        public readonly string RootID;
        public readonly string InstanceID;
        public readonly int PixelsPerUnit;
        // The HUD widget this injection makes, when it is one (SetWidgetState finds the widget by it).
        public readonly UI.TownMainUI.WidgetType? HudWidgetType;
        
        public ModuleInjection(string path, string rootID, string instanceID)
        {
            Path = path;
            RootID = rootID;
            InstanceID = instanceID;
        }

        public ModuleInjection(string path, string rootID, string instanceID, UI.TownMainUI.WidgetType widgetType)
            : this(path, rootID, instanceID)
        {
            HudWidgetType = widgetType;
        }

        /// <summary>
        /// The arguments map in order to Path, RootID and InstanceID. PixelsPerUnit stays 0 and
        /// HudWidgetType stays null unless their constructors are used.
        /// </summary>
        public ModuleInjection(string injectId, string positionAnchorDesignId, string rewardsAnchorDesignId, int pixelsPerUnit)
            : this(injectId, positionAnchorDesignId, rewardsAnchorDesignId)
        {
            PixelsPerUnit = pixelsPerUnit;
        }
    }
}
