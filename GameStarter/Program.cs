// GameStarter: plays the engine's part for the game, and nothing more. As the engine does at start, it loads the
// first scene, "GameStarter", whose one object holds GameHolder; then it runs the stand-in's frame loop (Update,
// OnGUI...) for a bounded number of frames and prints the game's log, with each game state it enters.
using System;
using Events.UIEvents;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        var frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        string lastState = "none";
        UIEventManager.OnEventAction += e =>
        {
            if (e is OnGameStateEnter enter)
            {
                lastState = enter.GameState.GetType().Name;
                Console.WriteLine($"GameStarter: state entered: {lastState}");
            }
        };

        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine($"GameStarter: scene '{scene.name}' loaded ({mode})");
            if (scene.name == "GameStarter")
                new GameObject("GameHolder").AddComponent<GameHolder>();
        };
        SceneManager.LoadScene("GameStarter");

        for (var i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
            EngineLoop.Gui();
        }

        Console.WriteLine($"GameStarter: stopped after {frames} frames ({Time.realtimeSinceStartup:F1} s of game time); " +
                          $"last state entered: {lastState}; scenes loaded: {SceneManager.GetActiveScene().name}");
        return 0;
    }
}
