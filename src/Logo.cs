/*
 * Each frame checks whether Bundle is complete and ManaReso's AsyncList and InstantiateList no
 * longer report Valid, then sets Complete.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 启动画面: 资源包就绪 且预加载队列清空后完成
/// </summary>
public class Logo : MonoBehaviour {
    public static bool Complete;

    private IEnumerator Start() {
        while (!Bundle.Complete || ManaReso.AsyncList.Valid() || ManaReso.InstantiateList.Valid()) yield return null;
        Complete = true;
    }
}
