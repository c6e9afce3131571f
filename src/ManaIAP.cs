using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

public class ManaIAP : MonoBehaviour, IStoreListener
{
    #region IAP，支付

    public static List<string> ProductList = new List<string>();
    public static Dictionary<string, UnityAction> ProductDic = new Dictionary<string, UnityAction>();
    public static string ImageUrl = "http://cdn.example/game_icon.png";

    public static bool Complete;
    public static ManaIAP Instance;

    public static UnityAction AdAction;

    public static IStoreController IStoreController;
    public static IExtensionProvider IExtensionProvider;
    public static ShareSDK ShareSdk;

    public void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Order matters: Awake must have set Instance first, because the IAP and share setup both use
    /// it.
    /// </summary>
    public static void Initialize()
    {
        InitializeAD();
        InitializeIAP();
        InitializeShare();
    }

    /// <summary>
    /// Runs in the editor too, with the Android id. On other non-mobile players nothing is
    /// initialized, so IsReady stays false and PlayAD only shows the loading bubble.
    /// </summary>
    public static void InitializeAD()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Advertisement.Initialize("IOS_GAME_ID", false);
        }
        else if (Application.isMobilePlatform)
        {
            Advertisement.Initialize("ANDROID_GAME_ID", false);
        }
        else if (Application.isEditor)
        {
            Advertisement.Initialize("ANDROID_GAME_ID", false);
        }
    }

    public static void InitializeIAP()
    {
        // Products registered here are also recorded in ProductList, which Purchase checks before
        // starting a purchase.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("Test", ProductType.Consumable);
        ProductList.Add("Test");
        // Initialization is asynchronous. Complete stays false until OnInitialized runs, and
        // Purchase refuses until then.
        UnityPurchasing.Initialize(Instance, builder);
    }

    public static void InitializeShare()
    {
        if (Application.isMobilePlatform)
        {
            // ShareSdk is created only on mobile. Elsewhere it stays null, so Share and Authorize
            // throw there.
            ShareSdk = Instance.gameObject.AddComponent<ShareSDK>();
            ShareSdk.Initialize();
            ShareSdk.shareHandler = ShareCallback;
        }
    }

    public static void PlayAD(UnityAction action)
    {
        if (Advertisement.IsReady())
        {
            // The lock is set only when an ad is actually shown, and AdAction is kept for
            // CallbackAD.
            ManaCenter.ReactiveLock = true;
            AdAction = action;
            Advertisement.Show(new ShowOptions { resultCallback = CallbackAD });
        }
        else
        {
            Bubble.Show(null, Language.GetStr("IAP", "LoadAd"), null);
            if (!Advertisement.isInitialized)
            {
                InitializeAD();
            }
        }
    }

    /// <summary>
    /// Only a finished ad runs the stored reward and counts toward AdAmt. AdAction must be set by
    /// PlayAD first.
    /// </summary>
    public static void CallbackAD(ShowResult showResult)
    {
        if (showResult == ShowResult.Finished)
        {
            AdAction();
            ManaCenter.AdAmt++;
        }
        else if (showResult == ShowResult.Skipped)
        {
            Bubble.Show(null, Language.GetStr("IAP", "IncompleteAd"), null);
        }
        else if (showResult == ShowResult.Failed)
        {
            Bubble.Show(null, Language.GetStr("IAP", "FailAd"), null);
        }
    }

    public static void Purchase(string id)
    {
        bool useless = true;
        if (useless)
        {
            Bubble.Show(null, Language.GetStr("IAP", "TemporarilyUnavailible"), null);
            return;
        }
        if (!Complete)
        {
            Bubble.Show(null, Language.GetStr("IAP", "PurchaseFail"), null);
            return;
        }
        if (!ProductList.Contains(id))
        {
            Bubble.Show(null, Language.GetStr("IAP", "PurchaseUnvalid"), null);
            return;
        }
        IStoreController.InitiatePurchase(id);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        ManaIAP.Complete = true;
        ManaIAP.IStoreController = controller;
        ManaIAP.IExtensionProvider = extensions;
        ManaDebug.Log("初始化IAP成功");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        ManaIAP.Complete = false;
        Debug.Log("初始化IAP失败");
        ManaDebug.Log("初始化IAP失败");
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Bubble.Show(null, Language.GetStr("IAP", "PurchaseFail"), null);
    }

    /// <summary>
    /// Each purchased id needs an entry in ProductDic, or the indexer throws KeyNotFoundException.
    /// Returning Complete tells the store the purchase is finished, so it is not delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Bubble.Show(null, Language.GetStr("IAP", "PurchaseSuccess"), null);
        ManaIAP.ProductDic[e.purchasedProduct.definition.id].Invoke();
        return PurchaseProcessingResult.Complete;
    }

    public static void Share()
    {
        ShareContent content = new ShareContent();
        content.SetText(Language.GetStr("Common", "ShareContent"));
        content.SetTitle(Language.GetStr("Common", "ShareTit"));
        content.SetUrl(Language.GetShareUrl());
        content.SetImageUrl(ImageUrl);
        content.SetShareType(ContentType.App);
        ShareSdk.ShowPlatformList(null, content, 100, 100);
    }

    public static void Authorize()
    {
        ShareSdk.Authorize(PlatformType.QQ);
    }

    /// <summary>
    /// Only Success counts toward ShareAmt. Cancel is reported to the player as a failure.
    /// </summary>
    public static void ShareCallback(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            ManaCenter.ShareAmt++;
            Bubble.Show(null, Language.GetStr("Common", "ShareSuccess"), null);
        }
        else if (state == ResponseState.Fail)
        {
            Bubble.Show(null, Language.GetStr("Common", "ShareFail"), null);
        }
        else if (state == ResponseState.Cancel)
        {
            Bubble.Show(null, Language.GetStr("Common", "ShareFail"), null);
        }
    }

    public static void AuthorizeCallback(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            MonoBehaviour.print("Success");
        }
        else if (state == ResponseState.Fail)
        {
            MonoBehaviour.print("Fail");
        }
        else if (state == ResponseState.Cancel)
        {
            MonoBehaviour.print("Cancel");
        }
    }

    #endregion
}
