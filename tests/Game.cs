// Test helpers: a fresh game for each test, started on the scene stand-in (stubs/Scene), and the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public static class Game
{
    /// <summary>
    /// Taken once, at first use, before any test changes a static. Open generic types are skipped
    /// because their statics cannot be read. Constants and readonly fields are skipped because they
    /// cannot be set back.
    /// </summary>
    static readonly List<(FieldInfo field, object value)> initial = typeof(Regist).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<"))
        .Select(f => (f, f.GetValue(null))).ToList();

    public static readonly List<string> Errors = new List<string>();

    static Game()
    {
        Application.logMessageReceived += (condition, stack, type) =>
        {
            // Tests assert Errors is empty, so every logged error or exception counts, even one
            // caught and only logged.
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(condition + "\n" + stack);
        };
    }

    /// <summary>Empties the scene, puts every static of the game back to its first value, and gives the game a new save
    /// folder (or keeps the save folder, for a start after a quit).</summary>
    public static void Reset(bool keepSave = false)
    {
        // Read before the statics are set back, so keepSave can put the current folder back.
        string saveFolder = Application.persistentDataPath;
        Engine.Reset();
        foreach (var (field, value) in initial)
        {
            // The snapshot holds the instance itself, not a copy, so a collection is emptied in
            // place. Otherwise a dictionary filled by one test would come back filled.
            if (value is IDictionary dic) { dic.Clear(); field.SetValue(null, value); }
            else if (value is IList list && !(value is Array)) { list.Clear(); field.SetValue(null, value); }
            else field.SetValue(null, value);
        }
        Errors.Clear();
        // A new folder under the temp path means no test reads a save written by another.
        Application.persistentDataPath = keepSave ? saveFolder : Path.Combine(Path.GetTempPath(), "MyLovelyGardenTests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>Starts the game on the scene stand-in, as a phone does: frames run until the start is complete and the login
    /// answered. The default save, and the scene before the start, can be changed first.</summary>
    public static void StartGame(Action<XmlNode> save = null, Action scene = null)
    {
        Scene.Build();
        scene?.Invoke();
        if (save != null)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(Application.streamingAssetsPath, "config", "PlayerConfig.xml"));
            save(doc.SelectSingleNode("PlayerConfig"));
            // The edited default config becomes the player's document before the start reads it.
            ManaData.PlayerDoc_ = doc;
        }
        Scene.Start();
        Until(() => ManaServer.Complete, deltaTime: 0);   // the login's answer takes no game time, so the game's clocks start alike
        // Stopping on an error lets the assert below report it, instead of waiting for a timeout.
        Until(() => Initializer.Complete && ManaCenter.Complete || Errors.Count > 0);
        Assert.True(Errors.Count == 0, string.Join("\n", Errors));
    }

    /// <summary>Loads the bundles as the game does (Bundle), which also makes the UI roots and reads the save.</summary>
    public static void Bundles()
    {
        new GameObject("Bundle").AddComponent<Bundle>();
        Until(() => Bundle.Complete);
    }

    /// <summary>Runs frames (of deltaTime: 0 holds the game's clock), in real time, until the condition holds (a server's answer, say).</summary>
    public static void Until(Func<bool> condition, float seconds = 10, float deltaTime = 0.02f)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition())
        {
            // The limit is in real seconds, so a frame loop with deltaTime 0 still ends.
            if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException();
            Engine.Frame(deltaTime);
            // Sleeping lets work outside the frames, such as a server's answer, go on.
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>Adds a manager as Initializer does, and enables it as Initialize does at its end.</summary>
    public static T Manager<T>() where T : Behaviour
    {
        T manager = new GameObject(typeof(T).Name).AddScript<T>();
        manager.enabled = true;
        return manager;
    }

    public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

    public static void Click(string name) => Click(ManaReso.Get(name).gameObject);

    public static void Click(GameObject go)
    {
        // This calls every click handler on the object directly, even when the object is hidden.
        // Tap in the garden tests does not.
        foreach (var handler in go.transform.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(new PointerEventData(null) { rawPointerPress = go, pointerPress = go });
    }
}
