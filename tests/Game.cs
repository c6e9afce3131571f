// Test helpers: a fresh game for each test, and the scene objects that a job reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Game
{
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
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(condition + "\n" + stack);
        };
    }

    /// <summary>Empties the scene, puts every static of the game back to its first value, and gives the game a new save
    /// folder (or keeps the save folder, for a start after a quit).</summary>
    public static void Reset(bool keepSave = false)
    {
        string saveFolder = Application.persistentDataPath;
        Engine.Reset();
        foreach (var (field, value) in initial)
        {
            if (value is IDictionary dic) { dic.Clear(); field.SetValue(null, value); }
            else if (value is IList list && !(value is Array)) { list.Clear(); field.SetValue(null, value); }
            else field.SetValue(null, value);
        }
        Errors.Clear();
        Application.persistentDataPath = keepSave ? saveFolder : Path.Combine(Path.GetTempPath(), "MyLovelyGardenTests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>Makes scene objects (a name, then the components of that object) under one root and hands them to ManaReso.TraDic.</summary>
    public static Transform Scene(params object[] spec)
    {
        var root = new GameObject("SceneRoot" + Guid.NewGuid().ToString("N")).transform;
        GameObject current = null;
        foreach (var item in spec)
        {
            if (item is string name) { current = new GameObject(name); current.transform.SetParent(root, false); }
            else current.AddComponent((Type)item);
        }
        foreach (Transform child in root) Auxiliary.CompileDic(child, ManaReso.TraDic);
        return root;
    }

    /// <summary>Makes a prefab: the placeholder asset of that name from a bundle, with the children and components given as
    /// in Scene (types before the first name go on the prefab's root; "A/B" is B under A), and hands it to ManaReso.ObjDic, where Load finds it.</summary>
    public static GameObject Prefab(string name, params object[] spec)
    {
        var prefab = AssetBundle.LoadFromFile(Path.GetTempPath()).LoadAsset<GameObject>(name);
        GameObject current = prefab;
        foreach (var item in spec)
        {
            if (item is string child)
            {
                int slash = child.LastIndexOf('/');
                current = new GameObject(child.Substring(slash + 1));
                current.transform.SetParent(slash < 0 ? prefab.transform : prefab.transform.Find(child.Substring(0, slash)), false);
            }
            else current.AddComponent((Type)item);
        }
        ManaReso.ObjDic[name] = prefab;
        return prefab;
    }

    /// <summary>Loads the bundles as the game does (Bundle), which also makes the UI roots and reads the save.</summary>
    public static void Bundles()
    {
        new GameObject("Bundle").AddComponent<Bundle>();
        Until(() => Bundle.Complete);
    }

    /// <summary>Runs frames, in real time, until the condition holds (a server's answer, say).</summary>
    public static void Until(Func<bool> condition, float seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException();
            Engine.Frame();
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
        foreach (var handler in go.transform.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(new PointerEventData(null) { rawPointerPress = go, pointerPress = go });
    }
}
