/// <summary>
/// The kinds of texture a panel loads, given as the load's priority.
/// </summary>
public enum UISceneTextureType
{
    UISceneCustomTexture
}
