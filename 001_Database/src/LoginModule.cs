/*
 * Provides a base module for the login scene, along with static helpers. InitModule turns on the
 * cameras, stores the scene and clears leftover login dialogs. InitModule and UnLoadModule both
 * close every scene panel except the mask type that LoginLogic selects. Static helpers check
 * whether a game-server state allows entry, run work on a new thread, play the login scene
 * animation and show a blocking message that disconnects and returns to the start. The nested
 * HttpWebResponseUtility sends POST or GET requests, either returning the response directly or
 * passing the request and a string callback to AsyncFunc_Default, which reads the body when the
 * request completes.
 */
using System;
using System.Text;
using System.Threading;
using Common;

using UnityEngine;
using GameLogic;

using Common.GameManager;

using JsonFx.Json;
using static Common.Utils;


public class LoginModule
{
    /// <summary>
    /// Cached after the first successful lookup, so InitModule searches by name again only while
    /// this is still null.
    /// </summary>
    protected GameObject m_mainCamera;
    protected Camera m_uiCamer;

    protected IGameScene m_gameScene;
    public IGameScene gameScene
    {
        get
        {
            return m_gameScene;
        }
        set
        {
            m_gameScene = value;
        }
    }

    /// <summary>
    /// Cameras are switched on first, then the scene is stored, and last the login step boxes and
    /// panels are cleared, so a module entered again starts with no stale dialogs.
    /// </summary>
    public virtual void InitModule(IGameScene gamescene, System.Object arg)
    {
        if (m_mainCamera == null)
        {
            m_mainCamera = GameObject.Find("Main Camera");
        }
        if (m_mainCamera != null)
        {
            NGUITools.SetActive(m_mainCamera, true);
        }

        if (m_uiCamer == null)
        {
            m_uiCamer = UIManager.Instance.camera;
        }
        if (m_uiCamer != null)
        {
            m_uiCamer.enabled = true;
            // Clearing only depth lets the UI camera draw over the Main Camera's image instead of
            // wiping it, so the black background colour is not used for clearing here.
            m_uiCamer.clearFlags = CameraClearFlags.Depth;
            m_uiCamer.backgroundColor = Color.black;
        }

        Camera camera = UIManager.Instance.CameraUITop;
        if (camera != null)
        {
            camera.enabled = true;
        }

        m_gameScene = gamescene;

        LoginLogic.ClearStopLoginStepBox();
        CloseMaskPanel();
    }

	/// <summary>
	/// Closes the same set of panels InitModule closes, so leaving the module removes every scene
	/// panel except the type LoginLogic.SelectMaskPanel returns.
	/// </summary>
	public virtual void UnLoadModule()
    {
        CloseMaskPanel();
    }

	public virtual void OnUpdateModule(float deltaTime)
    {
    }

    /// <summary>
    /// Runs the action on a new foreground thread and returns at once, and a null action starts no
    /// thread. The thread is not kept, so the caller cannot join it, and the action runs off
    /// Unity's main thread.
    /// </summary>
    public static void StartThread(Action instantFunc)
    {
        if (instantFunc != null)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                if (instantFunc != null)
                {
                    instantFunc();
                }
            }));
            if (thread != null)
            {
                thread.Start();
            }
        }
    }

    /// <summary>
    /// Does nothing unless SceneRoot, its child and an Animation component all exist. If nothing is
    /// playing, Animation01 starts first, and Animation02 is then queued to cross-fade in after the
    /// clips playing at that moment finish.
    /// </summary>
    protected static void AutoCrossFadeMainSceneAnime()
    {
        GameObject sceneRoot = GameObject.Find("SceneRoot");
        if (sceneRoot == null)
        {
            return;
        }

        Transform longcheObj = sceneRoot.transform.Find("denglu_longche");
        if (longcheObj != null)
        {
            var animCtrl = longcheObj.GetComponent<Animation>();
            if (animCtrl != null)
            {
                if (animCtrl.isPlaying == false)
                {
                    animCtrl.Play("Animation01");
                }
                animCtrl.CrossFadeQueued("Animation02");
            }
        }
    }

    protected void CloseMaskPanel()
    {
        UIManager.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());
    }

    /// <summary>
    /// Any state other than the three listed counts as accessible, including a value with no enum
    /// member. For example, the sbyte value of ForbidLogin gives false.
    /// </summary>
    public static bool GSAccessible(sbyte state)
    {
        bool result = true;
        
        GameServer_State gsState = (GameServer_State)state;
        if (gsState == GameServer_State.GameServer_State_ForbidLogin || gsState == GameServer_State.GameServer_State_Closed || gsState == GameServer_State.GameServer_State_SpecCanVisable)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Disconnects before the box appears, so the login step cannot continue, and the only way out
    /// is the button, whose delegate calls QuitToStartGame. buttonFunc stays null and the delegate
    /// handles the click.
    /// </summary>
    public static void StopStepTipsMsgBox(string btnStr, string messageStr)
    {
        LoginLogic.DoNetDisconnect();

        ButtonInformation buttonInfo = new ButtonInformation();
        buttonInfo.buttonName = btnStr;
        buttonInfo.buttonFunc = null;
        buttonInfo.buttonDelegate = delegate(GameObject _go)
        {
            LoginLogic.QuitToStartGame(null, true, true);
        };

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, messageStr, buttonInfo, null);
    }

    public delegate void WWWDelegate(WWW www);

    public static class HttpWebResponseUtility
    {
        /// <summary>
        /// Travels as the AsyncState of BeginGetResponse so the static completion callback can
        /// reach both the request it must end and the handler that receives the body.
        /// </summary>
        public class WrapedData
        {
            public System.Net.HttpWebRequest request;
            public Action<string> func;
        }

        /// <summary>
        /// Completion callback for the asynchronous path, and any missing piece makes it return
        /// silently. When func is set, the whole body is read into one string and passed to func on
        /// the callback thread rather than Unity's main thread. With no func, the body is not read.
        /// </summary>
        public static void AsyncFunc_Default(System.IAsyncResult ar)
        {
            if (ar == null)
            {
                return;
            }

            WrapedData wrapData = (WrapedData)ar.AsyncState;
            if (wrapData == null)
            {
                return;
            }

            System.Net.HttpWebRequest req = wrapData.request;
            if (req == null)
            {
                return;
            }

            // EndGetResponse throws on HTTP errors and timeouts, and this runs on a thread-pool
            // thread, so the exception is caught and logged here rather than escaping the callback.
            try
            {
                using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)req.EndGetResponse(ar))
                {
                    if (wrapData.func != null)
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream()))
                        {
                            string readResult = sr.ReadToEnd();
                            wrapData.func(readResult);
                        }
                    }

                    response.Close();
                }
            }
            catch (System.Exception exp)
            {
                Debug.LogWarning("Http async no response : " + exp);
            }
        }

        /// <summary>
        /// Fallback body handler used when a caller supplies none, and it only logs the body text.
        /// </summary>
        public static void CustomerDefaultFunc_Async(string obj)
        {
            if (obj != null)
            {
                Debug.LogWarning("HttpResponse OBJ " + obj.ToString());
            }
        }

        /// <summary>
        /// Returns null without sending anything when the url is empty or there are no parameters.
        /// Synchronous mode returns the response, which the caller must dispose, while asynchronous
        /// mode returns null and delivers the result through ar. Every exception, including an
        /// error status thrown by GetResponse, is logged and turned into null.
        /// </summary>
        public static System.Net.HttpWebResponse CreatePostHttpResponse(string url, Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<string, string> parameters, int? timeout, string userAgent, Encoding requestEncoding, System.Net.CookieCollection cookies, bool useAsync = false, System.AsyncCallback ar = null, Action<string> customerFunc = null)
        {
            if (string.IsNullOrEmpty(url) || parameters == null || parameters.Count == 0)
            {
                return null;
            }

            try
            {
                if (requestEncoding == null)
                {
                    requestEncoding = Encoding.UTF8;
                }

                System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // Defaults are this fixed user agent and a 10000 ms timeout, each replaced only
                // when the caller passes a non-empty agent or a timeout value.
                request.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:19.0) Gecko/20100101 Firefox/19.0";
                request.Timeout = 10000;
                request.Headers[System.Net.HttpRequestHeader.Pragma] = "no-cache";
                request.Headers[System.Net.HttpRequestHeader.CacheControl] = "no-cache";
                if (!string.IsNullOrEmpty(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (timeout.HasValue)
                {
                    request.Timeout = timeout.Value;
                }
                request.KeepAlive = false;
                request.ProtocolVersion = System.Net.HttpVersion.Version10;
                request.AllowAutoRedirect = false;
                request.Proxy = null;
                request.ServicePoint.Expect100Continue = false;
                // This is a process-wide setting that is reapplied on every POST and applies to
                // all later requests in the application.
                System.Net.ServicePointManager.DefaultConnectionLimit = 20;

                if (cookies != null)
                {
                    // Cookies are attached only when supplied, and a fresh container holds just
                    // this collection.
                    request.CookieContainer = new System.Net.CookieContainer();
                    request.CookieContainer.Add(cookies);
                }

                if (parameters != null && parameters.Count > 0)
                {
                    string values = CreateInfo(parameters);
                    byte[] infos = requestEncoding.GetBytes(values.ToString());
                    // The body is written synchronously even in asynchronous mode, so this step
                    // can block while connecting before BeginGetResponse is reached.
                    using (System.IO.Stream stream = request.GetRequestStream())
                    {
                        stream.Write(infos, 0, infos.Length);
                    }
                }

                if (useAsync == false)
                {
                    return request.GetResponse() as System.Net.HttpWebResponse;
                }
                else
                {
                    WrapedData wrapData = new WrapedData();
                    wrapData.request = request;
                    wrapData.func = customerFunc ?? CustomerDefaultFunc_Async;

                    // A caller-supplied ar receives wrapData as AsyncState and must end the
                    // request itself. Otherwise AsyncFunc_Default ends it and passes the body to
                    // customerFunc or the logging fallback.
                    request.BeginGetResponse(ar ?? AsyncFunc_Default, wrapData);
                }
            }
            catch (System.Exception exp)
            {
                Debug.LogWarning("Http Post no response : " + exp);
            }
            return null;
        }


        
        private static StringBuilder sb = null;
        private static int indexer = 0;
        static Action<string, string> _action_CombinePostInfo = null;
        /// <summary>
        /// Joins pairs in the order ForEach yields them, so a="1", b="x y" gives "a=1&amp;b=x%20y".
        /// A null dictionary gives an empty string, and null keys or values become empty text.
        /// </summary>
        public static string CreateInfo(Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<string, string> paramStr)
        {
            if (paramStr != null)
            {
                // sb and indexer are static and shared, so two overlapping calls to CreateInfo
                // would interleave pairs into the same builder; keys and values are URL-encoded
                // before they are appended.
                sb = StringUtils.newStringBuilder;
                indexer = 0;

                paramStr.ForEach(action_CombinePostInfo);

                return sb.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Built once and cached. It reads the static sb and indexer, so it produces correct output
        /// only after CreateInfo has reset them, and indexer being zero is what keeps the leading
        /// ampersand off the first pair.
        /// </summary>
        private static Action<string, string> action_CombinePostInfo
        {
            get
            {
                return _action_CombinePostInfo ?? (_action_CombinePostInfo = (key, value) =>
                {
                    if (indexer > 0)
                    {
                        sb.AppendFormat("&{0}={1}", Uri.EscapeDataString(key ?? string.Empty), Uri.EscapeDataString(value ?? string.Empty));
                    }
                    else
                    {
                        sb.AppendFormat("{0}={1}", Uri.EscapeDataString(key ?? string.Empty), Uri.EscapeDataString(value ?? string.Empty));
                    }

                    ++indexer;
                });
            }
        }


        /// <summary>
        /// Uses the same header defaults, cookie handling, modes and null-on-failure rules as the
        /// POST builder, but sends no body, so an empty url is the only early exit. Keep-alive,
        /// protocol version, redirect, proxy and connection-limit settings are left untouched here.
        /// </summary>
        public static System.Net.HttpWebResponse CreateGetHttpResponse(string url, int? timeout, string userAgent, System.Net.CookieCollection cookies, bool useAsync = false, System.AsyncCallback ar = null, Action<string> customerFunc = null)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return null;
                }

                System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                request.Method = "GET";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:19.0) Gecko/20100101 Firefox/19.0";
                request.Timeout = 10000;
                request.Headers[System.Net.HttpRequestHeader.Pragma] = "no-cache";
                request.Headers[System.Net.HttpRequestHeader.CacheControl] = "no-cache";
                if (!string.IsNullOrEmpty(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (timeout.HasValue)
                {
                    request.Timeout = timeout.Value;
                }

                if (cookies != null)
                {
                    request.CookieContainer = new System.Net.CookieContainer();
                    request.CookieContainer.Add(cookies);
                }

                if (useAsync == false)
                {
                    return request.GetResponse() as System.Net.HttpWebResponse;
                }
                else
                {
                    WrapedData wrapData = new WrapedData();
                    wrapData.request = request;
                    wrapData.func = customerFunc ?? CustomerDefaultFunc_Async;

                    request.BeginGetResponse(ar ?? AsyncFunc_Default, wrapData);
                }
            }
            catch (System.Exception exp)
            {
                Debug.LogWarning("Http Get no response : " + exp);
            }
            return null;
        }
    }
}
