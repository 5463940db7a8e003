/*
 * Gives a camera a full-screen backdrop. On Awake, if the same object carries a Camera, it creates
 * a child UITexture sized to the screen and loads a background image from Resources into it.
 * Objects without a Camera get nothing, and m_texture stays null.
 */
using UnityEngine;
using Common;

public class CameraBGTexture : MonoBehaviour
{

    public UITexture m_texture = null;

    void Awake()
    {
        Camera cam = transform.GetComponent<Camera>();
        if (cam != null)
        {
            Transform textureTransform = new GameObject("Texture", typeof(UITexture)).transform;
            textureTransform.parent = this.transform;
            textureTransform.Reset();
            // The child sits 385 units along the camera's local z, which is the direction the
            // camera looks.
            textureTransform.localPosition = new Vector3(0,0, 385.0f);
            m_texture = textureTransform.GetComponent<UITexture>();
            // The size is read once, in Awake, so a later screen resize is not followed.
            m_texture.width = Screen.width;
            m_texture.height = Screen.height;
            m_texture.mainTexture = Resources.Load("Default/Texture/Image_loading_bg") as Texture2D;

        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {

    }
}
