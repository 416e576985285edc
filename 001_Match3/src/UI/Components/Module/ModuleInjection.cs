namespace UI.Components.Module
{
    public class ModuleInjection
    {
        public readonly string Path;
        public readonly string RootID;
        public readonly string InstanceID;
        public readonly int PixelsPerUnit;
        
        public ModuleInjection(string path, string rootID, string instanceID)
        {
            Path = path;
            RootID = rootID;
            InstanceID = instanceID;
        }

        public ModuleInjection(string injectId, string positionAnchorDesignId, string rewardsAnchorDesignId, int pixelsPerUnit)
            : this(injectId, positionAnchorDesignId, rewardsAnchorDesignId)
        {
            PixelsPerUnit = pixelsPerUnit;
        }
    }
}
