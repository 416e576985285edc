using Utils;

namespace UI
{
    public class ScreenUIBase : UiBase
    {
        // Each screen shown goes on top of those shown before it, until the depth is cleared.
        private static int _depth;

        public static T InitializeAndShow<T>(GameSession gameSession)
            where T : ScreenUIBase
        {
            return InitializeAndShow<T>(gameSession, UIPath.FromType<T>());
        }

        public static T InitializeAndShow<T>(GameSession gameSession, UIPath path)
            where T : ScreenUIBase
        {
            var screen = UiManager.GetOrCreateUi<T>(gameSession, path);
            screen.Initialize();
            screen.Show();
            return screen;
        }

        public static void ClearDepth()
        {
            _depth = 0;
        }

        public virtual void Initialize()
        {
        }

        public override bool Show()
        {
            var tookDark = base.Show();
            if (Canvas != null)
                Canvas.sortingOrder = ++_depth;

            return tookDark;
        }
    }
}
