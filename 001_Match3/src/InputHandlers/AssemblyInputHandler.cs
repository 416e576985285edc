/*
 * Sends keyboard and mouse input through an ordered chain of handlers, each pairing a per-frame
 * test with an action. InputHandlerContainer.Handle walks its list on each call and skips handlers
 * whose IsHandle is false. It runs the first handler that matches and stops there, unless that
 * handler's Break returns false. The handlers close panels, open exit dialogs, leave a level or
 * just swallow input, so list order decides which one wins when several match in the same frame.
 * Most tests read Unity's per-frame key state, so Handle has to be called every frame to catch
 * presses.
 */
using Events.UIEvents;
using Events.UIEvents.Match3;
using Match3;
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UI.ExitLevelUI;
using UI.Match3Main.SettingsPanel;
using UnityEngine;

namespace InputHandlers
{
    /// <summary>
    /// A handler reports in IsHandle whether it applies this frame and acts in Handle. Through the
    /// default Break, it then ends the chain.
    /// </summary>
    public abstract class InputHandler
    {
        public abstract bool IsHandle();

        public abstract void Handle();

        public virtual bool Break()
        {
            return true;
        }
    }

    public class InputHandlerContainer
    {
        private readonly List<InputHandler> _inputHandlers;

        public InputHandlerContainer(List<InputHandler> inputHandlers)
        {
            _inputHandlers = inputHandlers;
        }

        /// <summary>
        /// Nothing runs while the event system is inactive; otherwise handlers are tried strictly
        /// in list order.
        /// </summary>
        public void Handle()
        {
            if (!EventSystemController.IsActiveAndEnabled)
            {
                return;
            }

            foreach (var handler in _inputHandlers)
            {
                if (!handler.IsHandle())
                {
                    continue;
                }

                handler.Handle();

                // A handler whose Break returns false lets later handlers in the list also run
                // during the same call.
                if (handler.Break())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Matches with 'is', so a subclass of T also counts; returns null when no handler matches.
        /// </summary>
        public InputHandler Get<T>() where T : InputHandler
        {
            return _inputHandlers.FirstOrDefault(a => a is T);
        }

        public void Add(InputHandler handler)
        {
            if (handler == null)
            {
                return;
            }

            // Duplicates are rejected by exact runtime type, so two instances of one handler class
            // never coexist, but a subclass can sit beside its base class. A null handler is
            // ignored.
            if (_inputHandlers.Any(a => a.GetType() == handler.GetType()))
            {
                return;
            }

            _inputHandlers.Add(handler);
        }

        /// <summary>
        /// Removes the first entry equal to the given instance; these classes define no Equals, so
        /// that means the very same object.
        /// </summary>
        public void Remove(InputHandler handler)
        {
            _inputHandlers.Remove(handler);
        }
    }

    /// <summary>
    /// While a tutorial is active this matches, and with the default Break it stops every later
    /// handler, so input is consumed without any action.
    /// </summary>
    internal class ActiveTutorialBreaker : InputHandler
    {
        private readonly TutorialManager _tutorialManager;

        public ActiveTutorialBreaker(TutorialManager tutorialManager)
        {
            _tutorialManager = tutorialManager;
        }

        public override bool IsHandle()
        {
            return _tutorialManager.IsTutorialActive;
        }

        public override void Handle()
        {
        }
    }

    internal class CloseMatch3SettingsHandler : InputHandler
    {
        private readonly SettingsPanel _settingsPanel;
        private readonly KeyCode _keyCode;

        public CloseMatch3SettingsHandler(SettingsPanel settingsPanel, KeyCode keyCode) : this(keyCode)
        {
            _settingsPanel = settingsPanel;
        }

        public CloseMatch3SettingsHandler(KeyCode keyCode)
        {
            _keyCode = keyCode;
        }

        public override bool IsHandle()
        {
            // Matches only when the key went down this frame and the settings panel is currently
            // open.
            return Input.GetKeyDown(_keyCode) && _settingsPanel.IsOpened;
        }

        public override void Handle()
        {
            _settingsPanel.SetPanelState(false);
        }
    }

    public class CloseUIHandler : InputHandler
    {
        private readonly KeyCode _keyCode;

        public CloseUIHandler(KeyCode keyCode)
        {
            _keyCode = keyCode;
        }

        /// <summary>
        /// All four checks must pass: the event system is active, the key went down this frame,
        /// some UI is visible, and at least one really visible UI is flagged as physically
        /// closable.
        /// </summary>
        public override bool IsHandle()
        {
            if (!EventSystemController.IsActiveAndEnabled)
            {
                return false;
            }

            if (!Input.GetKeyDown(_keyCode))
            {
                return false;
            }

            if (!UiManager.IsAnyVisibleUi())
            {
                return false;
            }

            return UiManager.GetRealVisible().Any(ui => ui.IsPhysicalClosableFlag);
        }

        public override void Handle()
        {
            CloseLastPhysicallyUpdate(UiManager.GetRealVisible());
        }

        /// <summary>
        /// Acts only on the last entry of the visible list, and only while its state is exactly
        /// Visible, so a panel in another state is left alone. A WindowUIBase or Popup gets its
        /// cancel handler called; any other UI type is ignored.
        /// </summary>
        private static void CloseLastPhysicallyUpdate(List<UiBase> visible)
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            if (visible.Count <= 0)
            {
                return;
            }

            var uiBase = visible.Last();
            if (uiBase.State != UiBase.UIBaseState.Visible)
            {
                return;
            }

            var windowUIBase = uiBase as WindowUIBase;
            if (windowUIBase == null)
            {
                var popup = uiBase as UI.Core.Popup.Popup;
                if (popup == null)
                {
                    return;
                }

                popup.OnCancelClick();

                return;
            }

            windowUIBase.OnCancelClick();
        }
    }

    internal class ExitExpeditionsHandler : InputHandler
    {
        private readonly KeyCode _keyCode;
        private readonly LoadableContent.Expeditions.ExpeditionModel _model;

        public ExitExpeditionsHandler(KeyCode keyCode, LoadableContent.Expeditions.ExpeditionModel model)
        {
            _keyCode = keyCode;
            _model = model;
        }

        /// <summary>
        /// Opens the expedition exit popup only on a key press when no UI is visible and no
        /// IExitGameBlocker is in the current pool.
        /// </summary>
        public override bool IsHandle()
        {
            if (!Input.GetKeyDown(_keyCode))
            {
                return false;
            }

            if (UiManager.CurrentPoolContains<IExitGameBlocker>())
            {
                return false;
            }

            return !UiManager.IsAnyVisibleUi();
        }

        public override void Handle()
        {
            UIEventManager.OnEvent(new OpenExitExpeditionsPopupEvent(_model));
        }
    }

    internal class ExitGameHandler : InputHandler
    {
        private readonly KeyCode _keyCode;

        public ExitGameHandler(KeyCode keyCode)
        {
            _keyCode = keyCode;
        }

        /// <summary>
        /// Same gate as the expedition exit: key pressed, no visible UI and no IExitGameBlocker in
        /// the pool.
        /// </summary>
        public override bool IsHandle()
        {
            if (!Input.GetKeyDown(_keyCode))
            {
                return false;
            }

            if (UiManager.CurrentPoolContains<IExitGameBlocker>())
            {
                return false;
            }

            return !UiManager.IsAnyVisibleUi();
        }

        public override void Handle()
        {
            UIEventManager.OnEvent(new OpenExitGameWindowEvent());
        }
    }

    internal class ExitMatch3Handler : InputHandler
    {
        private readonly KeyCode _keyCode;

        public ExitMatch3Handler(GameSession session, KeyCode keyCode)
        {
            _keyCode = keyCode;
        }

        /// <summary>
        /// An ExitMatch3UIBase already in the pool stops the exit window from opening a second
        /// time.
        /// </summary>
        public override bool IsHandle()
        {
            if (!Input.GetKeyDown(_keyCode))
            {
                return false;
            }

            if (UiManager.CurrentPoolContains<ExitMatch3UIBase>())
            {
                return false;
            }

            return !UiManager.IsAnyVisibleUi();
        }

        public override void Handle()
        {
            UIEventManager.OnEvent(new OpenExitWindowEvent());
        }
    }

    public class GamePauseHandler : InputHandler
    {
        private readonly KeyCode _keyCode;

        public GamePauseHandler(KeyCode keyCode)
        {
            _keyCode = keyCode;
        }

        /// <summary>
        /// True while the key is held and, in the same frame, mouse button 0 or Escape is released.
        /// </summary>
        public override bool IsHandle()
        {
            return Input.GetKey(_keyCode) && (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Escape));
        }

        public override void Handle()
        {
        }

        /// <summary>
        /// Returning false lets the handlers after this one still run, so a match here never blocks
        /// them.
        /// </summary>
        public override bool Break()
        {
            return false;
        }
    }

    internal class InstantExitMatch3Handler : InputHandler
    {
        private readonly KeyCode _keyCode;
        private readonly KeyCode _subKeyCode;
        private readonly GameSession _gameSession;

        public InstantExitMatch3Handler(GameSession gameSession, KeyCode keyCode, KeyCode subKeyCode)
        {
            _gameSession = gameSession;
            _keyCode = keyCode;
            _subKeyCode = subKeyCode;
        }

        /// <summary>
        /// The sub key must be held down while the main key goes down this frame.
        /// </summary>
        public override bool IsHandle()
        {
            return Input.GetKey(_subKeyCode) && Input.GetKeyDown(_keyCode);
        }

        /// <summary>
        /// Leaves through a loader state: back to the level editor scene when the game runs in
        /// level editor mode, otherwise to the town scene.
        /// </summary>
        public override void Handle()
        {
            if (Utils.Constants.Instance.GameLoadType == Utils.GameLoadType.LEVEL_EDITOR)
            {
                _gameSession.FSM.SetState(new LevelLoaderState(_gameSession, new LevelEditorState(_gameSession), "LevelEditorScene", true, true));
            }
            else
            {
                _gameSession.FSM.SetState(new LevelLoaderState(_gameSession, new TownSupreme(_gameSession), "TownScene", false, true));
            }
        }
    }

    internal class ToggleCheatsHandler : InputHandler
    {
        private readonly GameSession gameSession;
        /// <summary>
        /// Time of the last reset; the hold on mouse button 0 is measured from here.
        /// </summary>
        private float startPressTime;

        public ToggleCheatsHandler(GameSession gameSession)
        {
            this.gameSession = gameSession;
        }

        /// <summary>
        /// Matches after mouse button 0 has been held for five seconds, or on Shift plus O. Both
        /// paths reset the timer, so a continued hold needs another five seconds before the next
        /// match. Every call with the button up also resets the timer, so only an unbroken hold
        /// counts.
        /// </summary>
        public override bool IsHandle()
        {
            if (!Input.GetMouseButton(0))
            {
                startPressTime = Time.time;
            }
            else
            {
                if ((Time.time - startPressTime) >= 5)
                {
                    startPressTime = Time.time;
                    return true;
                }
            }

            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.O))
                {
                    startPressTime = Time.time;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handle does nothing, so a match only ends the chain through the default Break.
        /// </summary>
        public override void Handle()
        {
        }
    }
}
