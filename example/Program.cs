// The host's part: what the phone, Unity and the scene do for the game. It starts the game server stand-in on
// 127.0.0.1, points the game at it, creates the scene object that carries Main, runs the loop for some seconds
// of game time and prints what the start did.
using System;
using System.Globalization;
using UnityEngine;

class Program
{
    static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        using var server = new GameServer().Start();
        ManaServer.Url = server.Url;

        Debug.Log("== scene object Main created");
        new GameObject("Main").AddComponent<global::Main>();
        Engine.Run(seconds, realTime: true);

        Debug.Log("== after " + seconds + " s of game time");
        Debug.Log("managers registered: " + string.Join(", ", Initializer.RegistList.ConvertAll(r => r.GetType().Name)));
        Debug.Log("login: connected " + ManaServer.Connect_ + ", player id from the server " + (ManaServer.Connect_ ? ManaServer.JsonData["o"].ToString() : "none")
            + " (ManaServer.ID " + ManaServer.ID + "), server time " + ManaServer.Time);
        Debug.Log("bundles loaded: " + Bundle.Complete + ", logo done: " + Logo.Complete + ", started: " + Initializer.Complete);
        Debug.Log("configs in the Config bundle: " + string.Join(", ", Array.ConvertAll(Bundle.BundleDic[Folder.Config].LoadAllAssets(), a => a.name)));
        Debug.Log("assets loaded: " + string.Join(", ", ManaReso.ObjDic.Keys));
        Debug.Log("save read: " + (ManaData.PlayerDoc_ == null ? "no" : ManaData.PlayerDoc_.DocumentElement.ChildNodes.Count + " nodes, Version " + ManaData.GetPlayerString("Version")));
    }
}
