/*
 * Intercepts quitting for the level editor through a single handler object that persists across
 * scene loads. Each Init call refreshes its editor and session references. Outside a running
 * level, a quit request opens a confirmation window until quitAccepted is set. Inside a level, it
 * reloads the editor scene instead. When the application really exits, two level backups are
 * saved.
 */
using Match3;
using UnityEngine;

public class LDQuitHandler : MonoBehaviour
{
    public static LDQuitHandler instance;
    public bool quitAccepted;

    public LDMain main;
    public GameSession gameSession;

    public static void Init(LDMain main, GameSession gameSession)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("QuitHandler");
            instance = go.AddComponent<LDQuitHandler>();
            DontDestroyOnLoad(go);
        }
        instance.main = main;
        instance.gameSession = gameSession;
    }

    private void Awake()
    {
        Application.wantsToQuit += CheckQuit;
        Application.quitting += OnQuit;
    }

    private bool CheckQuit()
    {
        if (!M3Core.HaveInstance)
        {
            if (quitAccepted)
                return true;

            main.OpenWindow(LDWindowType.QuitConfirmationWindow);

            // Returning false from a wantsToQuit handler cancels the quit.
            return false;
        }
        else
        {
            gameSession.FSM.SetState(new LevelLoaderState(gameSession, new LevelEditorState(gameSession), "LevelEditorScene", true, true));
            return false;
        }
    }

    private void OnQuit()
    {
        if (main != null)
        {
            main.SaveLevelBackup("_exit");
            main.SaveLevelBackup("_last");
        }
    }
}
