namespace UI.Components.Module
{
    public class ModuleInjection
    {
        public readonly string Path;
        public readonly string RootID;
        public readonly string InstanceID;
        
        public ModuleInjection(string path, string rootID, string instanceID)
        {
            Path = path;
            RootID = rootID;
            InstanceID = instanceID;
        }
    }
}
