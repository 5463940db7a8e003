/*
 * Holds display toggles, memory counters and a text buffer. Start sets useGUILayout to false,
 * which makes Unity skip the GUILayout layout pass for this component's OnGUI calls.
 */
using System.Text;
using UnityEngine;

public class MemStat : MonoBehaviour
{

    public bool show = true;
    public bool showFPS;
    public bool showInEditor;

    private float lastCollect = 0.0f;
    private float lastCollectNum = 0;
    private float delta = 0.0f;
    private float lastDeltaTime = 0.0f;
    private int allocRate = 0;
    private int lastAllocMemory = 0;
    private float lastAllocSet = -9999;
    private int allocMem;
    private int collectAlloc;
    private int peakAlloc;

    private StringBuilder text = new StringBuilder();
    // Use this for initialization
    public void Start()
    {
        useGUILayout = false;
    }
}
