// The start: registers the scenes, loads the menu, and runs the engine stand-in's loop on typed
// commands, one a line (see README). Game time moves only as the commands say, in frames of 1/60 s.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene(0);
        Host.Frame();
        Console.WriteLine(View.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is KeyNotFoundException)
            {
                Console.WriteLine("? " + e.Message);
                continue;
            }
            Console.WriteLine(View.Describe());
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static KeyCode Key(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "1": return KeyCode.Alpha1;
            case "2": return KeyCode.Alpha2;
            case "3": return KeyCode.Alpha3;
            case "left": return KeyCode.Mouse0;
            case "middle": return KeyCode.Mouse2;
            case "ctrl": return KeyCode.LeftControl;
            case "shift": return KeyCode.LeftShift;
            default: return Enum.Parse<KeyCode>(name, true);
        }
    }

    /// <summary>Carries out one command: hold, press, mouse, scroll, wait or click.</summary>
    public static void Run(string[] words)
    {
        switch (words[0])
        {
            case "hold":
                var keys = words[1].Split('+').Select(Key).ToArray();
                foreach (KeyCode k in keys) Host.Hold(k);
                Host.Run(Number(words[2]));
                foreach (KeyCode k in keys) Host.Release(k);
                break;
            case "press":
                Host.Press(Key(words[1]));
                break;
            case "mouse":
                Host.MoveMouse(Number(words[1]), Number(words[2]));
                Host.Frame();
                break;
            case "scroll":
                Host.Scroll(Number(words[1]));
                Host.Frame();
                break;
            case "wait":
                Host.Run(Number(words[1]));
                break;
            case "click":
                if (!Scenes.MenuButtons.TryGetValue(words[1], out Action click) || Host.All<S_MainMenu>().Count == 0)
                    throw new ArgumentException("no button " + words[1] + " on this screen");
                click();
                Host.Frame();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }
}
