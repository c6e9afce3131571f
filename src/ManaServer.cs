/*
 * Talks to a remote HTTP service to log in, upload the save, download a save by id and fetch a
 * random one, and sends player bug reports by email. Update retries Login every two seconds until
 * ManaCenter.Complete or Complete is set, and gives up after four attempts by passing an empty
 * JsonData to ManaCenter.LoginCallbackInitial. LoginCallback runs ahead of any caller callback and
 * fills the shared static state: the Connect flag, the raw response, the server time and possibly
 * the player ID. Save, Report and the sign-in code read that state, so they depend on a login
 * having been answered.
 */
using System;
using UnityEngine.UI;
using LitJson;
using UnityEngine;
using System.Net.Mail;
using System.Text;

public class ManaServer : Regist
{
    /// <summary>
    /// Player id sent with saves and report subjects; LoginCallback replaces it with the server's
    /// "o" value only while the stored player ID is still "Default".
    /// </summary>
    public static string ID = "Default";

    /// <summary>
    /// 服务器地址 (login save load rand 之前的部分)
    /// </summary>
    public static string Url = "https://server.example/index.php/home/user/";

    public static string SmtpHost = "smtp.163.com";

    public static int SmtpPort = 25;

    /// <summary>
    /// Backing flag for Connect, set by LoginCallback.
    /// </summary>
    public static bool Connect_;

    /// <summary>
    /// Retry ticks counted by Update; the fifth tick stops retrying.
    /// </summary>
    public static int Counter;

    /// <summary>
    /// Seconds since the last retry tick, reset to 0 at each 2-second tick.
    /// </summary>
    public static float Timer;

    /// <summary>
    /// Set by every login response, successful or not, and by Update giving up, so once any answer
    /// arrives no more retries are sent.
    /// </summary>
    public static bool Complete;

    /// <summary>
    /// Text of the last report sent; Report refuses to resend identical text.
    /// </summary>
    public static string ReportContent;

    /// <summary>
    /// Last successful login response.
    /// </summary>
    public static JsonData JsonData;

    /// <summary>
    /// Server time from the last successful login, used as the sign-in time.
    /// </summary>
    public static DateTime Time;


    /// <summary>
    /// Reading has a side effect: while not connected, each read spends one
    /// ManaTutorial.ConnectExemptAmt and returns true. With an allowance of 2, the first two reads
    /// return true and the third returns false.
    /// </summary>
    public static bool Connect { get {

            if (Connect_)
            {
                return true;
            }

            if (ManaTutorial.ConnectExemptAmt > 0)
            {
                ManaTutorial.ConnectExemptAmt--;

                return true;
            }

            return false;

        } set => Connect_ = value; }

    /// <summary>
    /// With the 2-second step, Login is sent at about 2, 4, 6 and 8 seconds; at 10 seconds Counter
    /// becomes 5 and the offline path runs instead.
    /// </summary>
    public void Update()
    {
        if (!ManaCenter.Complete && !Complete)
        {
            Timer += UnityEngine.Time.deltaTime;

            if (Timer >= 2)
            {
                Timer = 0;

                Counter++;

                if (Counter > 4)
                {
                    Complete = true;

                    ManaCenter.LoginCallbackInitial(new JsonData());
                }
                else
                {
                    Login(ManaCenter.LoginCallbackInitial);
                }
            }
        }
    }

    /// <summary>
    /// When the base registration does not finish immediately, enabling the component lets Update
    /// start its retry loop.
    /// </summary>
    public override bool RegistImmed()
    {
        if (base.RegistImmed())
        {
            return true;
        }

        enabled = true;

        return false;
    }

    /// <summary>
    /// Identifies the player by device id, not by ID. Combining the delegates runs LoginCallback
    /// first, so shared state is set before the caller's callback; a null callback leaves only
    /// LoginCallback.
    /// </summary>
    public static void Login(URLRequest.URLRequestJsonCallBackDelegate callback = null)
    {
        URLRequestData data = new URLRequestData(false);

        data.Add("u", SystemInfo.deviceUniqueIdentifier);

        URLRequest.CreateURLRequest(Url + "login", data, LoginCallback + callback, URLRequest.Method.POST);
    }

    /// <summary>
    /// A response counts as a success only when it contains the key "c"; the "time" field is passed
    /// to DateUtil as its JSON text.
    /// </summary>
    static void LoginCallback(JsonData jsonData)
    {
        Complete = true;

        if (jsonData.Inst_Object.ContainsKey("c"))
        {
            Connect = true;

            JsonData = jsonData;

            Time = DateUtil.GetTime(jsonData["time"].ToJson());

            if (ManaData.PlayerDoc_ != null && ManaData.GetPlayerString("ID") == "Default")
            {
                ID = jsonData["o"].ToString();

                // The label is updated only after Initializer has finished, because the UI may not
                // exist earlier.
                if (Initializer.Complete)
                    ManaReso.SetText("L_UserLab", ID);
            }

            ManaDebug.Log("<color=red>连接成功</color>");
        }
        else
        {
            Connect = false;

            ManaDebug.Log("<color=red>连接失败</color>");
        }

    }

    /// <summary>
    /// SavePlayerConfig runs before OuterXml is read so the uploaded XML holds the current config;
    /// ManaCenter.SaveTimer restarts so the next periodic save counts from now.
    /// </summary>
    public static void Save()
    {
        ManaCenter.SaveTimer = 0;

        URLRequestData data = new URLRequestData(false);

        data.Add("u", ID);

        ManaData.SavePlayerConfig();

        data.Add("l", ManaData.PlayerDoc.OuterXml);

        URLRequest.CreateURLRequest(Url + "save", data, SaveCallback, URLRequest.Method.POST);
    }

    /// <summary>
    /// Logs success without inspecting the response.
    /// </summary>
    static void SaveCallback(JsonData jsonData)
    {
        ManaDebug.Log("<color=red>发送存档成功</color>");
    }

    /// <summary>
    /// Posts the given id to the load endpoint; the caller's callback gets the raw response, and no
    /// shared state changes here.
    /// </summary>
    public static void Download(string id, URLRequest.URLRequestJsonCallBackDelegate callback)
    {
        URLRequestData data = new URLRequestData(false);

        data.Add("u", id);

        URLRequest.CreateURLRequest(Url + "load", data, callback, URLRequest.Method.POST);
    }

    /// <summary>
    /// Sends an empty "i" field to the rand endpoint and hands the response straight to the
    /// callback.
    /// </summary>
    public static void RandomLoad(URLRequest.URLRequestJsonCallBackDelegate callback)
    {
        URLRequestData data = new URLRequestData(false);

        data.Add("i", "");

        URLRequest.CreateURLRequest(Url + "rand", data, callback, URLRequest.Method.POST);
    }

    /// <summary>
    /// Empty input and input equal to the last sent report each only show a bubble; otherwise the
    /// text is emailed with the device details appended.
    /// </summary>
    public static void Report()
    {
        ExtensionAnim.TweenBacCG(ManaReso.Get("Lb_Info", true));

        string mess = ManaReso.Get<Text>("Lb_InputLab", true).text;

        if (string.IsNullOrEmpty(mess))
        {
            Bubble.Show(null, Language.GetStr("UI", "Lb_Send2"));
        }
        else if (ReportContent == mess)
        {
            Bubble.Show(null, Language.GetStr("UI", "Lb_Send1"));
        }
        else
        {
            //实例化一个Email
            MailMessage mm = new MailMessage();
            //设置收件人
            mm.To.Add(new MailAddress("bug@mail.example"));
            //设置发件人
            mm.From = new MailAddress("reporter@mail.example");

            // ReportContent is recorded before sending, so identical text is refused later even if
            // the asynchronous send fails.
            ReportContent = mess;
            mm.Body = ReportContent + '\n' + GetSystemInfo();
            //设置邮件标题
            mm.Subject = ID + " MyLovelyGargen Issue";
            //实例化一个SmtpClient
            SmtpClient sc = new SmtpClient(SmtpHost, SmtpPort);
            //设置服务器验证
            sc.Credentials = new MyCredentials("reporter@mail.example", "YOUR_SMTP_PASSWORD");
            //发送邮件
            sc.SendAsync(mm, "Async");

            Bubble.Show(null, Language.GetStr("UI", "Lb_Send0"));
        }
    }

    /// <summary>
    /// Builds one "name :value" line per listed UnityEngine.SystemInfo property, each ended by
    /// AppendLine's newline, for the report body.
    /// </summary>
    public static string GetSystemInfo()
    {
        var str = new StringBuilder();

        str.AppendLine("deviceType :" + SystemInfo.deviceType.ToString());
        str.AppendLine("deviceName :" + SystemInfo.deviceName.ToString());
        str.AppendLine("deviceModel :" + SystemInfo.deviceModel.ToString());
        str.AppendLine("deviceUniqueIdentifier :" + SystemInfo.deviceUniqueIdentifier.ToString());
        str.AppendLine("graphicsDeviceID :" + SystemInfo.graphicsDeviceID.ToString());
        str.AppendLine("graphicsDeviceType :" + SystemInfo.graphicsDeviceType.ToString());
        str.AppendLine("graphicsDeviceName :" + SystemInfo.graphicsDeviceName.ToString());
        str.AppendLine("graphicsShaderLevel :" + SystemInfo.graphicsShaderLevel.ToString());
        str.AppendLine("graphicsMemorySize :" + SystemInfo.graphicsMemorySize.ToString());
        str.AppendLine("graphicsDeviceVersion :" + SystemInfo.graphicsDeviceVersion.ToString());
        str.AppendLine("graphicsMultiThreaded :" + SystemInfo.graphicsMultiThreaded.ToString());
        str.AppendLine("graphicsDeviceVendor :" + SystemInfo.graphicsDeviceVendor.ToString());
        str.AppendLine("graphicsDeviceVendorID :" + SystemInfo.graphicsDeviceVendorID.ToString());
        str.AppendLine("npotSupport :" + SystemInfo.npotSupport.ToString());
        str.AppendLine("maxTextureSize :" + SystemInfo.maxTextureSize.ToString());
        str.AppendLine("operatingSystem :" + SystemInfo.operatingSystem.ToString());
        str.AppendLine("operatingSystemFamily :" + SystemInfo.operatingSystemFamily.ToString());
        str.AppendLine("processorType :" + SystemInfo.processorType.ToString());
        str.AppendLine("processorCount :" + SystemInfo.processorCount.ToString());
        str.AppendLine("processorFrequency :" + SystemInfo.processorFrequency.ToString());
        str.AppendLine("copyTextureSupport :" + SystemInfo.copyTextureSupport.ToString());
        str.AppendLine("graphicsMultiThreaded :" + SystemInfo.graphicsMultiThreaded.ToString());
        str.AppendLine("supportedRenderTargetCount :" + SystemInfo.supportedRenderTargetCount.ToString());
        str.AppendLine("supports3DTextures :" + SystemInfo.supports3DTextures.ToString());
        str.AppendLine("supports2DArrayTextures :" + SystemInfo.supports2DArrayTextures.ToString());
        str.AppendLine("supportsAccelerometer :" + SystemInfo.supportsAccelerometer.ToString());
        str.AppendLine("supportsAudio :" + SystemInfo.supportsAudio.ToString());
        str.AppendLine("supportsComputeShaders :" + SystemInfo.supportsComputeShaders.ToString());
        str.AppendLine("supportsCubemapArrayTextures :" + SystemInfo.supportsCubemapArrayTextures.ToString());
        str.AppendLine("supportsGyroscope :" + SystemInfo.supportsGyroscope.ToString());
        str.AppendLine("supportsImageEffects :" + SystemInfo.supportsImageEffects.ToString());
        str.AppendLine("supportsInstancing :" + SystemInfo.supportsInstancing.ToString());
        str.AppendLine("supportsLocationService :" + SystemInfo.supportsLocationService.ToString());
        str.AppendLine("supportsMotionVectors :" + SystemInfo.supportsMotionVectors.ToString());
        str.AppendLine("supportsRawShadowDepthSampling :" + SystemInfo.supportsRawShadowDepthSampling.ToString());
        str.AppendLine("supportsRenderToCubemap :" + SystemInfo.supportsRenderToCubemap.ToString());
        str.AppendLine("supportsShadows :" + SystemInfo.supportsShadows.ToString());
        str.AppendLine("supportsSparseTextures :" + SystemInfo.supportsSparseTextures.ToString());
        str.AppendLine("supportsVibration :" + SystemInfo.supportsVibration.ToString());
        str.AppendLine("systemMemorySize :" + SystemInfo.systemMemorySize.ToString());
        str.AppendLine("usesReversedZBuffer :" + SystemInfo.usesReversedZBuffer.ToString());

        return str.ToString();
    }
}
