/*
 * Bootstraps the game. Awake keeps the object across scene loads, starts the server login and
 * attaches the loading, purchase and manager components. It then starts a coroutine that waits for
 * the logo, the bundle and ManaData to finish. Initialize loads the tutorial flags and runs every
 * Regist in RegistList through Instantiate, RegistReference, RegistValueA, RegistValueB and
 * RegistValueC, in that order. It then marks Complete and runs the final login, purchase and visit
 * setup.
 */
using System.Collections; using System.Collections.Generic;

using UnityEngine;
/// <summary>
/// 初始化 等待注册完成
/// </summary>
public class Initializer : MonoBehaviour {
    public bool DebugMode;
    public GameObject DebugModeGo;
    public static bool Complete;
    public static Initializer Instance;
    public static Transform Transform;

    public static List<Regist> RegistList = new List<Regist>();

    private void Awake() {
        DontDestroyOnLoad(gameObject);

        ManaServer.Login(ManaCenter.LoginCallbackInitial);

        Instance = this;
        Transform = transform;

        // Debug mode instantiates DebugModeGo in place of the Bundle and Logo components.
        if (DebugMode) { // Debug
            Instantiate(DebugModeGo, transform);
        } else {
            gameObject.AddComponent<Bundle>();
            gameObject.AddComponent<Logo>();
        }
        gameObject.AddComponent<ManaIAP>();

        gameObject.AddScript<Auxiliary>(); // Extend
        gameObject.AddScript<ManaReso>();
        gameObject.AddScript<ManaTutorial>();
        gameObject.AddScript<ManaLan>();
        gameObject.AddScript<ManaAnim>();
        gameObject.AddScript<ManaAudio>();

        gameObject.AddScript<ManaAchieve>();
        gameObject.AddScript<ManaUI>();
        gameObject.AddScript<ManaSign>();
        gameObject.AddScript<ManaGarden>();
        gameObject.AddScript<ManaCenter>();
        gameObject.AddScript<ManaPlayer>();

        gameObject.AddScript<ManaServer>();
        gameObject.AddScript<ManaMiniGame>();
        gameObject.AddScript<ManaInfo>();

        StartCoroutine(IInitialize());
    }

    public static void Initialize() {
        ManaTutorial.TutorialA = ManaData.GetPlayerBool("TutorialA");
        ManaTutorial.TutorialB_ = ManaData.GetPlayerBool("TutorialB");
        ManaTutorial.TutorialC_ = ManaData.GetPlayerBool("TutorialC");
        ManaTutorial.TutorialIndexA = ManaData.GetPlayerInt("TutorialIndexA");
        ManaTutorial.TutorialIndexB = ManaData.GetPlayerInt("TutorialIndexB");
        ManaTutorial.TutorialIndexC = ManaData.GetPlayerInt("TutorialIndexC");
        // 初始值 
        for (int i = 0; i < RegistList.Count; i++) {
            // Each pass covers every registrant before the next pass begins, so any stage can rely
            // on all earlier stages having run for every registrant.
            RegistList[i].Instantiate();
        }
        // 基本引用
        for (int i = 0; i < RegistList.Count; i++) {
            RegistList[i].RegistReference();
        }
        // 初始值A
        for (int i = 0; i < RegistList.Count; i++) {
            RegistList[i].RegistValueA();
        }
        // 初始值B
        for (int i = 0; i < RegistList.Count; i++) {
            RegistList[i].RegistValueB();
        }
        // 初始值C
        for (int i = 0; i < RegistList.Count; i++) {
            RegistList[i].RegistValueC();
            // A registrant is enabled only after its final stage has run.
            RegistList[i].enabled = true;
        }
        Complete = true;
        ManaCenter.LoginCallbackInitial(new LitJson.JsonData());

        ManaIAP.Initialize();
        ManaVisit.Initialize();

        ManaReso.Get("I_BlackMask", true).TweenForCG();
        ManaReso.SetActive("I_Lab", false);
        ManaReso.Release();
    }

    #region Wait
    /// <summary>
    /// Polls once per frame, and all three waits must pass in turn before Initialize runs.
    /// </summary>
    public IEnumerator IInitialize() {
        // 资产未初始化
        while (!Logo.Complete) yield return null;
        while (!Bundle.Complete) yield return null;
        while (ManaData.DamageLock) yield return null; // 数据未处理完成

        Initialize();
    }
    #endregion
}
