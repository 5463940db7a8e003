/*
 * Runs a three-slot photo picker for the player's friend card. On load it hooks up each slot's
 * picture and add button and loads the frame textures in the background. For each picture on the
 * card, it loads a locally stored upload from disk when that file's MD5 matches the card's, and
 * otherwise queues the slot index in needDownLoadIndex. An add button records the target slot and
 * opens the platform photo chooser, warning first when free memory is low. SendPhoto then loads
 * the chosen file, hands its bytes and MD5 to FriendsManager for upload, and remembers the path
 * for the next InitPic comparison.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using PelnoTra;
using Locale;

public class PhotoSelectPanel : UIScene
{
    private Transform mTran;
    UITexture texture1;
    UITexture texture2;
    UITexture texture3;

    GameObject textureObj1;
    GameObject textureObj2;
    GameObject textureObj3;

    GameObject textureSelect1;
    GameObject textureSelect2;
    GameObject textureSelect3;

    GameObject textureAdd1;
    GameObject textureAdd2;
    GameObject textureAdd3;

    UITexture leftTexture;
    UITexture rightTexture;

    UITexture bg1;
    UITexture bg2;
    UITexture bg3;

    private string Frame_AddPicture = "Textures/UI/Frame_AddPicture";
    private string Friend_PictureLineLeft = "Textures/UI/Friend_PictureLine1";
    private string Friend_PictureLineRight = "Textures/UI/Friend_PictureLine2";

    /// <summary>
    /// Requested size for the platform chooser and the starting size of textures built in
    /// UpdatePic; Texture2D.LoadImage then resizes the texture to the decoded image.
    /// </summary>
    public const int m_textureWidth = 256;
    public const int m_textureHight = 256;

    /// <summary>
    /// ClickAdd and CreatPicChoose set these, and SendPhoto reads them, so a photo only goes
    /// anywhere after an add button has been clicked.
    /// </summary>
    GameObject currentClickTexture;
    UITexture currentAddTexture;
    int selectIndex;

    UITexture selectTexture;

    /// <summary>
    /// InitPic appends to this list and never clears it, so each further InitPic call can add the
    /// same slot index again.
    /// </summary>
    public List<int> needDownLoadIndex = new List<int>();

    /// <summary>
    /// Reuses an existing panel by reactivating its root rather than opening a second instance.
    /// </summary>
    public static PhotoSelectPanel Open()
    {
        PhotoSelectPanel tPanel = UIManager.Instance.FindUISceneByType<PhotoSelectPanel>(false);
        if (null == tPanel)
        {
            tPanel = UIManager.Instance.OpenScene<PhotoSelectPanel>("UI/Panel/NewFriend/PhotoSelectPanel");
        }
        else
        {
            tPanel.rootGameObject.SetActive(true);
        }

        return tPanel;
    }

    public static void Close()
    {
		PhotoSelectPanel tPanel = UIManager.Instance.FindUISceneByType<PhotoSelectPanel>(false);
        if (null != tPanel)
            UIManager.Instance.CloseScene(tPanel);
    }


    protected override void OnUIResLoaded()
    {
        // A click on the panel's own root object closes the whole panel.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject o)
        {
            Close();
        };

        mTran = this._rootTransform;

        texture1 = mTran.Find("Anchor/photo1/texture").GetComponent<UITexture>();
        textureObj1 = texture1.gameObject;
        UIEventListener.Get(textureObj1).onClick = ClickTexture;
        textureSelect1 = mTran.Find("Anchor/photo1/select").gameObject;
        textureAdd1 = mTran.Find("Anchor/photo1/add").gameObject;
        UIEventListener.Get(textureAdd1).onClick = ClickAdd;

        texture2 = mTran.Find("Anchor/photo2/texture").GetComponent<UITexture>();
        textureObj2 = texture2.gameObject;
        UIEventListener.Get(textureObj2).onClick = ClickTexture;
        textureSelect2 = mTran.Find("Anchor/photo2/select").gameObject;
        textureAdd2 = mTran.Find("Anchor/photo2/add").gameObject;
        UIEventListener.Get(textureAdd2).onClick = ClickAdd;
        

        texture3 = mTran.Find("Anchor/photo3/texture").GetComponent<UITexture>();
        textureObj3 = texture3.gameObject;
        UIEventListener.Get(textureObj3).onClick = ClickTexture;
        textureSelect3 = mTran.Find("Anchor/photo3/select").gameObject;
        textureAdd3 = mTran.Find("Anchor/photo3/add").gameObject;
        UIEventListener.Get(textureAdd3).onClick = ClickAdd;



        leftTexture = mTran.Find("Anchor/textureLeft").GetComponent<UITexture>();
        rightTexture = mTran.Find("Anchor/textureRight").GetComponent<UITexture>();

        bg1 = mTran.Find("Anchor/photo1/bg").GetComponent<UITexture>();
        bg2 = mTran.Find("Anchor/photo2/bg").GetComponent<UITexture>();
        bg3 = mTran.Find("Anchor/photo3/bg").GetComponent<UITexture>();

        InitBgTexture(Friend_PictureLineLeft, leftTexture);
        InitBgTexture(Friend_PictureLineRight, rightTexture);

        InitBgTexture(Frame_AddPicture, bg1);
        InitBgTexture(Frame_AddPicture, bg2);
        InitBgTexture(Frame_AddPicture, bg3);

        InitPic();
    }

    /// <summary>
    /// The loaded texture goes into m_dynaUsedTextures so it is tracked with the panel; if the
    /// panel reference is null the texture is unloaded instead, and clearing tPanel drops the
    /// lambda's reference afterwards.
    /// </summary>
    private void InitBgTexture(string bgPath, UITexture uiTexture)
    {
        PhotoSelectPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(bgPath, (retObject) =>
         {
             Texture2D texture = retObject as Texture2D;
             if (tPanel != null)
             {
                 if (uiTexture != null && texture != null)
                 {
                     uiTexture.mainTexture = texture;
                 }
                 tPanel.m_dynaUsedTextures.Add(texture);
             }
             else
             {
                 TextureLoader.UnloadTexture(ref texture);
             }
             tPanel = null;
         });
    }


    /// <summary>
    /// Walks the card's picture list and handles only entries that carry an MD5. Example: entry 1
    /// whose stored path exists and hashes to the same bytes is loaded from disk into texture2,
    /// while a missing file or a different hash queues index 1 for download.
    /// </summary>
    public void InitPic()
    {
        if (Singleton<FriendsManager>.Instance.playerCardInfo != null && Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic != null)
        {
            for (int index = 0; index < Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic.Count; index++)
            {
                if (Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic[index].m_md5 != null)
                {
                    // Indexes past 2 fall back to texture1, because only three slots exist.
                    UITexture uiTexture = this.texture1;
                    if (index == 0)
                    {
                        uiTexture = this.texture1;
                    }
                    else if (index == 1)
                    {
                        uiTexture = this.texture2;
                    }
                    else if (index == 2)
                    {
                        uiTexture = this.texture3;
                    }
                    // Same key that LoadTexture writes after an upload, scoped by role id and slot
                    // index.
                    string url = PlayerPrefs.GetString(LPersistentData.lpRoleId + "_UploadPhoto_" + index);
                    if (!string.IsNullOrEmpty(url) && File.Exists(url))
                    {
                        List<byte> md5 = MD5Utils.GetMD5Bytes(url);
                        bool sameFlg = false;
                        // Compares the two hashes byte by byte; a length difference leaves sameFlg
                        // false and the slot is queued.
                        if (md5.Count == Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic[index].m_md5.Count)
                        {
                            sameFlg = true;
                            for (int i = 0; i < md5.Count; i++)
                            {
                                if (md5[i] != Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic[index].m_md5[i])
                                {
                                    sameFlg = false;
                                    break;
                                }
                            }
                        }
                        if (sameFlg)
                        {
                            StartCoroutine(LoadLocalTexture(url, uiTexture));
                        }
                        else
                        {
                            needDownLoadIndex.Add(index);
                        }
                    }
                    else
                    {
                        needDownLoadIndex.Add(index);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Null data is ignored; index 0 and 1 map to the first two slots and every other index lands
    /// in texture3. The texture is registered as dynamically used before it is shown.
    /// </summary>
    private void UpdatePic(byte[] data, int index)
    {
        if (data == null)
        {
            return;
        }
        Texture2D tex = new Texture2D(PhotoSelectPanel.m_textureWidth, PhotoSelectPanel.m_textureHight);
        tex.LoadImage(data);
        AddDynaUsedTextures(tex);
        if (index == 0)
        {
            texture1.mainTexture = tex;
        }
        else if (index == 1)
        {
            texture2.mainTexture = tex;
        }
        else
        {
            texture3.mainTexture = tex;
        }

    }

    /// <summary>
    /// Fallback after a failed download: shows the locally stored file for that slot without
    /// checking its MD5. For an index outside 0 to 2 mTarget stays null, so LoadLocalTexture
    /// destroys the loaded texture.
    /// </summary>
    private void DownLoadPicFaild(int index)
    {
        UITexture mTarget = null;
        if (index == 0)
        {
            mTarget = texture1;
        }
        else if (index == 1)
        {
            mTarget = texture2;
        }
        else if (index == 2)
        {
            mTarget = texture3;
        }

        string url = PlayerPrefs.GetString(LPersistentData.lpRoleId + "_UploadPhoto_" + index);
        if (!string.IsNullOrEmpty(url) && File.Exists(url))
        {
            StartCoroutine(LoadLocalTexture(url, mTarget));
        }
    }

    /// <summary>
    /// An unrecognised object keeps index 0. Only the clicked slot's select marker is shown, and
    /// EditFace is called only when that slot already displays a texture and the card has an MD5
    /// for it.
    /// </summary>
    private void ClickTexture(GameObject obj)
    {
        int index = 0;
        if(obj == textureObj1)
        {
            index = 0;
        }
        else if (obj == textureObj2)
        {
            index = 1;
        }
        else if (obj == textureObj3)
        {
            index = 2;
        }
        textureSelect1.SetActive(obj == textureObj1);
        textureSelect2.SetActive(obj == textureObj2);
        textureSelect3.SetActive(obj == textureObj3);

        currentClickTexture = obj;
        currentAddTexture = currentClickTexture.GetComponent<UITexture>();

        if (currentAddTexture != null && currentAddTexture.mainTexture != null)
        {
            if (Singleton<FriendsManager>.Instance.playerCardInfo != null && Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic != null
                && Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic[index] != null && Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic[index].m_md5 != null)
            {
                Singleton<FriendsManager>.Instance.EditFace(Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_listPic[index].m_md5);
            }
        }
    }

    /// <summary>
    /// Any object other than the first two add buttons maps to texture3. selectTexture is set here
    /// even if the user later cancels the low-memory prompt.
    /// </summary>
    private void ClickAdd(GameObject obj)
    {
        UITexture addTexture = null;
        if (obj == textureAdd1)
        {
            addTexture = texture1;
        }
        else if (obj == textureAdd2)
        {
            addTexture = texture2;
        }
        else
        {
            addTexture = texture3;
        }
        selectTexture = addTexture;
        #region 回收内存的时候弹如下提示
        // Below the free-memory threshold the user must confirm first, and the chooser then opens
        // with the camera option off. The cancel handler does nothing, so no chooser opens.
        if (MemoryInfoPlugin.GetFreeMemoryMByte() < RoleDefine.CameraMemeryCheck)
        {
            ButtonInformation _yWaitConfirmInfo = new ButtonInformation();
            ButtonInformation _noWaitConfirmInfo = new ButtonInformation();
            Common.CommonHelper.UIHelps.ShowConfirmMessageBox(ref _yWaitConfirmInfo, TextManager.GetText_S(TextDef.C_4), delegate(GameObject _go)
            {
                CreatPicChoose(addTexture, obj, false);
            }, ref _noWaitConfirmInfo, TextManager.GetText_S(TextDef.D_4), delegate (GameObject _go) { });
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_Tips1), _yWaitConfirmInfo, _noWaitConfirmInfo, 0, MsgPriority.Low, true, true);
        	
        }
        else
        {
            CreatPicChoose(addTexture,obj);
        }
        #endregion
    }

    /// <summary>
    /// An obj that matches no add button leaves selectIndex at its previous value. The slot index
    /// is passed to the platform dialog along with the size constants and the showCamera flag.
    /// </summary>
    private void CreatPicChoose(UITexture texture, GameObject obj = null, bool showCamera = true)
    {
        if (obj == textureAdd1)
        {
            this.selectIndex = 0;
        }
        else if (obj == textureAdd2)
        {
            this.selectIndex = 1;
        }
        else if (obj == textureAdd3)
        {
            this.selectIndex = 2;
        }

        PlatformHelper.DevicesOperator.ShowPhotoChooseDialog(PhotoSelectPanel.m_textureWidth,PhotoSelectPanel.m_textureHight, selectIndex,75, showCamera);
    }

    /// <summary>
    /// Does nothing unless an add button set selectTexture; the upload targets the slot recorded in
    /// selectIndex.
    /// </summary>
    public void SendPhoto(String path)
    {
        if (selectTexture != null)
        {
            StartCoroutine(LoadTexture(path, selectTexture,selectIndex));
        }
    }

    public IEnumerator LoadLocalTexture(string filePath, UITexture mTexture)
    {
        StringBuilder urlsb = StringUtils.newStringBuilder;
        urlsb.Append("file://");
        urlsb.Append(filePath);

        WWW www = new WWW(urlsb.ToString());
        yield return www;
        if (mTexture != null)
        {
            mTexture.mainTexture = www.texture;
        }
        else
        {
            GameObject.Destroy(www.texture);
        }
    }

    /// <summary>
    /// Reads the chosen file and hashes the same file on disk. The texture, raw bytes and MD5 go to
    /// FriendsManager.UploadPhotoRequestBegin, and the path is then stored under the slot's
    /// PlayerPrefs key so a later InitPic can compare it with the card's MD5.
    /// </summary>
    public IEnumerator LoadTexture(string filePath,UITexture mTexture, int index)
    {
        StringBuilder urlsb = StringUtils.newStringBuilder;
        urlsb.Append("file://");
        urlsb.Append(filePath);
        Debug.LogError(urlsb.ToString());
        WWW www = new WWW(urlsb.ToString());
        yield return www;
       
        if (mTexture != null)
        {
            List<byte> jpgBytes = new List<byte>(www.bytes);
            List<byte> md5 = MD5Utils.GetMD5Bytes(filePath);

            Singleton<FriendsManager>.Instance.UploadPhotoRequestBegin(www.texture, jpgBytes, md5, true, mTexture, index);
            PlayerPrefs.SetString(LPersistentData.lpRoleId + "_UploadPhoto_" + index, filePath);
        }
        else
        {
            GameObject.Destroy(www.texture);
        }
    }

    /// <summary>
    /// Nothing extra is released here; textures added to m_dynaUsedTextures are tracked through
    /// that list.
    /// </summary>
    protected override void OnPreDestroy()
    {
    }

}
