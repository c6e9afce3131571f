// The host's part: what the phone and Unity do for the game. It loads the scene (the scene stand-in, which also starts
// the game server stand-in on 127.0.0.1 and points the game at it), creates the scene object that carries Main, runs
// the loop for some seconds of game time and prints what the start did.
using System;
using System.Globalization;
using UnityEngine;

class Program
{
    static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Debug.Log("== scene loaded, scene object Main created");
        Scene.Build();
        Scene.Start();
        Engine.Run(seconds, realTime: true);

        Debug.Log("== after " + seconds + " s of game time");
        Debug.Log("managers registered: " + string.Join(", ", Initializer.RegistList.ConvertAll(r => r.GetType().Name)));
        Debug.Log("login: connected " + ManaServer.Connect_ + ", player id " + ManaServer.ID + ", server time " + ManaServer.Time);
        Debug.Log("bundles loaded: " + Bundle.Complete + ", logo done: " + Logo.Complete);
        Debug.Log("start complete: Initializer " + Initializer.Complete + ", ManaCenter " + ManaCenter.Complete);
        Debug.Log("configs in the Config bundle: " + string.Join(", ", Array.ConvertAll(Bundle.BundleDic[Folder.Config].LoadAllAssets(), a => a.name)));
        Debug.Log("save read: " + (ManaData.PlayerDoc_ == null ? "no" : ManaData.PlayerDoc_.DocumentElement.ChildNodes.Count + " nodes, Version " + ManaData.GetPlayerString("Version")));
        Debug.Log("garden: level " + ManaCenter.Level + ", " + ManaGarden.SlotList.Count + " slots, coins " + ManaCenter.Coin + ", diamonds " + ManaCenter.Diamond);
        Debug.Log("tutorial A: " + (ManaTutorial.TutorialA ? "step " + ManaTutorial.TutorialIndexA : "done"));
        Scene.Server.Dispose();
    }
}
