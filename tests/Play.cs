/*
 * Builds the game scene for tests: it resets the host, registers scenes, loads scene 1 with a
 * fixed seed and runs it one simulated second. It then replays typed commands through Program.Run
 * and fails if the host logged errors. The properties reach the running singletons, prompts and
 * sounds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Starts the game scene as the start builds it and plays typed commands through the start.</summary>
public static class Play
{
    public static void Game(bool voidmites = false)
    {
        Host.Reset();
        Scenes.Register();
        // Seed 7 makes random draws repeat from run to run.
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene(1);
        Host.Frame();
        Host.Run(1f);
        // Unless voidmites are asked for, the first spawner is switched off; indexing throws if
        // there is none.
        if (!voidmites) Host.All<S_EnemySpawner>()[0].gameObject.SetActive(false);
    }

    public static void Near(Vector3 expected, Vector3 actual) =>
        Xunit.Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

    public static void Do(params string[] commands)
    {
        // Each command is split on spaces, so "hold A 1.02" becomes three arguments; errors are
        // checked once, after every command has run.
        foreach (string c in commands) Program.Run(c.Split(' '));
        Xunit.Assert.Empty(Host.Errors);
    }

    public static S_GeneralControl Control => S_GeneralControl.instance;
    public static S_PlayerShip Ship => S_PlayerShip.instance;
    public static S_Player Player => S_GeneralControl.instance.player;
    public static Transform Body => Player.playerTransform;
    public static bool Prompt(string name) => Scenes.Prompts[name].activeSelf;
    public static string LastSound(AudioSource source) => source.played.LastOrDefault();

    /// <summary>From the respawn point, through the inner door, to the chamber lever.</summary>
    public static void WalkIntoTheChamber() => Do("hold A 1.02", "press F", "wait 1", "hold A 0.8");

    public static void WalkToTheChair() => Do("mouse 90 0", "hold W 2.2");
}
