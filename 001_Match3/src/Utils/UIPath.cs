namespace Utils
{
    /// Where a screen's prefab is: UI prefabs are named PREF_UI_ and their type's name.
    public struct UIPath
    {
        private const string UIFolder = "Prefabs/UI/";
        private const string PrefabPrefix = "PREF_UI_";

        public readonly string Path;

        private UIPath(string path)
        {
            Path = path;
        }

        public static UIPath FromPath<T>(string path)
        {
            return new UIPath(path);
        }

        public static UIPath FromPrefabName<T>(string prefabName)
        {
            return new UIPath(UIFolder + prefabName);
        }

        public static UIPath FromType<T>()
        {
            return FromPrefabName<T>(PrefabPrefix + typeof(T).Name);
        }

        public static UIPath FromReplacedPath<T>(string folder, string extension = "")
        {
            return new UIPath(folder + PrefabPrefix + typeof(T).Name + extension);
        }
    }
}
