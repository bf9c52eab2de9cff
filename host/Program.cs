// The start: plays the Unity player's part. It registers the scenes that it can build from the game's own classes,
// loads the boot scene and runs the engine's frame loop, printing what happens.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        int frames = args.Length > 0 && int.TryParse(args[0], out var f) ? f : 600;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Boot);
        Engine.Step(1);
        Console.WriteLine("[host] scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ": " +
            string.Join(", ", UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.name)));
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Step(1);
            var now = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            if (now != scene)
            {
                scene = now;
                Console.WriteLine("[host] frame " + Time.frameCount + ": scene " + now + ": " +
                    string.Join(", ", UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.name)));
            }
        }
        Console.WriteLine("[host] ran " + Time.frameCount + " frames, " + Time.time.ToString("F2") + " s; " + Engine.Exceptions.Count + " script exceptions");
        return 0;
    }
}
