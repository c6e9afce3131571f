/*
 * Loads one AssetBundle per Folder value from the streaming path in a coroutine, one per frame. It
 * then caches the Discard and Atlas bundles, builds the initial UI and reads the save, and only
 * then sets Complete, which Logo waits on. Load and LoadAsync find assets by name in the bundle
 * for a folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 资源包: 每个 Folder 一个 AssetBundle, 位于 Auxiliary.GetStreamPath() 下
/// </summary>
public class Bundle : MonoBehaviour {
    public static bool Complete;
    public static AssetBundle Discard, Atlas;
    public static Dictionary<Folder, AssetBundle> BundleDic = new Dictionary<Folder, AssetBundle>();

    private IEnumerator Start() {
        foreach (Folder folder in Enum.GetValues(typeof(Folder))) {
            // The file name is the enum name in lower case, so Folder.Config reads '<stream
            // path>/config'.
            BundleDic[folder] = AssetBundle.LoadFromFile(Auxiliary.GetStreamPath() + "/" + folder.ToString().ToLower());
            yield return null;
        }
        Discard = BundleDic[Folder.Discard];
        Atlas = BundleDic[Folder.Atlas];

        ManaUI.InitialInstantiate();
        // 读取存档: 存档损坏时在此置 DamageLock
        XmlDocument playerDoc = ManaData.PlayerDoc;
        // Set last, so anything waiting on Complete also sees the UI and the save already handled.
        Complete = true;
    }

    public static T Load<T>(string goName, Folder folder) where T : UnityEngine.Object {
        // The dictionary indexer throws if Start has not reached this folder yet.
        return BundleDic[folder].LoadAsset<T>(goName);
    }

    public static AssetBundleRequest LoadAsync(string goName, Folder folder) {
        return BundleDic[folder].LoadAssetAsync(goName);
    }
}
