using System;

namespace Match3
{
    // дополнительные эффекты удара (например, удар разносит джем)
    [Flags]
    public enum HitAddons
    {
        None = 0,
        Jam = 1,
    }

    public static class FlagsHelper
    {
        public static void Set(ref this HitAddons addons, HitAddons flag)
        {
            addons |= flag;
        }

        public static bool IsSet(this HitAddons addons, HitAddons flag)
        {
            return (addons & flag) == flag;
        }
    }
}
