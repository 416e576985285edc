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

        /// The screen this one is laid over (tutorials over the screen they point into); none by default.
        protected virtual ScreenUIBase ScreenBasedOn()
        {
            return null;
        }

        /// The canvas scale of the screen this one is based on, else its own.
        protected float GetScale()
        {
            var screen = ScreenBasedOn() ?? this;
            return screen.Canvas != null ? screen.Canvas.scaleFactor : 1f;
        }

        /// Binds this screen's buttons and draws it just above the given screen.
        public void SetupScreen(ScreenUIBase basedOn)
        {
            SetupScreen();
            if (Canvas != null && basedOn != null && basedOn.Canvas != null)
                Canvas.sortingOrder = basedOn.Canvas.sortingOrder + 1;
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
