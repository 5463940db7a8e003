/*
 * On Start, looks up type "Start" in Launcher.clientAssembly and adds it to this GameObject as a
 * component.
 */
using System;
using UnityEngine;
public class StartLauncher : MonoBehaviour {
    // Use this for initialization
    private void Start () {
        Type type = Launcher.clientAssembly.GetType("Start");
        this.gameObject.AddComponent(type);
    }
}
