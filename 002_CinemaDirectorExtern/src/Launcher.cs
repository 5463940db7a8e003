using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the client once the update has finished: the client is part of this assembly, so it
/// loads the main scene, whose StartLauncher attaches the client's Start.
/// </summary>
public class Launcher : MonoBehaviour
{
    public const string MAIN_SCENE = "Main";

    public static Assembly clientAssembly = null;

    /// <summary>
    /// The main scene's bundle, when the store holds one; the client unloads it when it leaves.
    /// </summary>
    public static AssetBundle mainSceneBundle = null;

    public void Launch()
    {
        clientAssembly = typeof(Launcher).Assembly;
        LoadMainScene();
    }

    public static void LoadMainScene()
    {
        if (mainSceneBundle == null)
        {
            string bundlePath = Common.FileUtils.GetAssetRoot() + "/ab/scenes/output/" + MAIN_SCENE.ToLower() + ".upg";
            if (File.Exists(bundlePath))
            {
                mainSceneBundle = AssetBundle.LoadFromFile(bundlePath);
            }
        }
        SceneManager.LoadScene(MAIN_SCENE);
    }
}
