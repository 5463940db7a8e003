/*
 * Plays a video by attaching this component to a shared GameObject named "VideoComponent", which
 * Play creates on first use and finds by name afterwards. PlayFile stores the file name and
 * branches on the runtime platform. Destory removes that object and then unloads unused assets.
 */
using UnityEngine;

public class VideoPlayer : MonoBehaviour
{
    private string m_videoFile = string.Empty;

    public delegate void OnFinishDelegate(VideoPlayer vp, string fileName);

    /// <summary>
    /// Reusing the object found by name keeps repeated calls from creating duplicates, and
    /// AddMissingComponent returns the component already on it if present.
    /// </summary>
    public static VideoPlayer Play(string file)
    {
        //直接播放
        GameObject go = GameObject.Find("VideoComponent");
        if (go == null)
        {
            go = new GameObject();
            go.name = "VideoComponent";
            go.transform.position = new Vector3(0.5f, 0.5f);
        }

        VideoPlayer vp = NGUITools.AddMissingComponent<VideoPlayer>(go);

        if (vp != null)
            vp.PlayFile(file);

        return vp;
    }


    public static void Destory()
    {
        //删除

        GameObject go = GameObject.Find("VideoComponent");
        if (go != null)
            GameObject.Destroy(go);
        go = null;
        GCUtils.RunUnloadAssets();
    }

    void Awake()
    {
    }

    private void PlayFile(string file)
    {
        m_videoFile = file;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                PlayOnAndroid();
                break;
            case RuntimePlatform.IPhonePlayer:
                PlayOnIOS();
                break;
            default:
                PlayOnDefault();
                break;
        }
    }

    private void PlayOnDefault()
    {
        return;
    }

    private void PlayOnIOS()
    {
        // The path is the streaming assets folder plus the file name, so "intro.mp4" becomes
        // streamingAssetsPath + "/intro.mp4"; a missing file is only logged.
        string url = Application.streamingAssetsPath + "/" + m_videoFile;
        if (!System.IO.File.Exists(url))
        {
            Debug.Log("file not exist: " + url);
            return;
        }
    }

    private void PlayOnAndroid()
    {
        return;
    }
}
