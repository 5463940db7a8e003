/*
 * Carries the prefab path and scene component type for UICanvas.OpenScene.
 */
using System;

public class UISceneLoadParam
{
    public string resourcePath = string.Empty;
    public Type classOverride = typeof(UIScene); //指定script component
}
