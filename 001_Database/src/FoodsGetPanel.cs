/*
 * Shows two daily claim entries, noon and night, each with a description text, a reward count from
 * global config, and a submit button. The noon button sends U2GS_EveryDayGetPower with 1 and the
 * night button sends it with 2. After the UI resources load, OnUIResLoaded fills both entries,
 * wires the buttons, applies CheckBtn and starts an async background texture load. CheckBtn greys
 * out and disables a button that is outside its configured minute window or already claimed today,
 * and swaps its label. It only ever disables buttons and never re-enables them.
 */
using Common;
using Daily;
using Database;
using Locale;
using Network.Messages;
using System;
using UnityEngine;
public class FoodsGetPanel : UIScene
{
    private Transform Noon;
    private Transform Night;
    public static int State;
    protected override void OnUIResLoaded()
    {
        // Later code expects each of these children to contain "des", "count", "submit" and
        // "submit/label".
        Noon = base.gameObject.transform.FindChild("noon");
        Night = base.gameObject.transform.FindChild("night");

        // SetInfo reads index 1 as a text id and index 2 as the shown count; index 0 is not read.
        int[] parasNoon = new int[] { 1, 21120, Cfgglobalsetup.GetInt("everyday_noon") };
        SetInfo(Noon, parasNoon);
        UIEventListener.Get(Noon.FindChild("submit").gameObject).onClick += delegate(GameObject go)
        {
            U2GS_EveryDayGetPower request=new U2GS_EveryDayGetPower();
            request.m_getPowerNoonOrNight=1;
            Network.Networker.Instance.SendMessage(request);
        };
        int[] parasNight = new int[] { 1, 21119, Cfgglobalsetup.GetInt("everyday_night") };
        SetInfo(Night, parasNight);
        UIEventListener.Get(Night.FindChild("submit").gameObject).onClick += delegate(GameObject go)
        {
            U2GS_EveryDayGetPower request = new U2GS_EveryDayGetPower();
            request.m_getPowerNoonOrNight = 2;
            Network.Networker.Instance.SendMessage(request);
        };
        // Runs after the click handlers are attached; disabling the BoxCollider is what stops a
        // click from reaching them.
        CheckBtn();
        AddTextrue("Textures/UI/Base_Bg_57",gameObject.transform.FindChild("Background (3)/Texture").GetComponent<UITexture>());
    }
    private void AddTextrue(string path, UITexture texturePaht)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject) {
            Texture2D texture = retObject as Texture2D;

            if (texture != null)
            {
                // The load finishes later, so the panel may be gone by then; `this != null` uses
                // Unity's destroyed-object check. If so, the texture is unloaded instead of
                // assigned.
                if (this.m_dynaUsedTextures != null && this != null && this.rootTransform != null)
                {
                    this.m_dynaUsedTextures.Add(texture);
                    if (texturePaht != null)
                    {
                        texturePaht.mainTexture = texture;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
            }
        }, 0);
    }
    public void CheckBtn(bool isGeted=false)
    {
        DateTime dt=GameTime.GetCurDateTime;
        // Minutes since midnight, so 12:30 gives 750; each window counts its start minute but not
        // its end minute.
        int nowMinutes=dt.Hour*60+dt.Minute;
        if (nowMinutes < Cfgglobalsetup.GetInt("everyday_noon_start")||nowMinutes>=Cfgglobalsetup.GetInt("everyday_noon_end") || Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_EveryDay_Get_PowerNoon, 0) == 1)
        {
            Noon.FindChild("submit").GetComponent<BoxCollider>().enabled = false;
            Noon.FindChild("submit").GetComponent<UISprite>().color = Color.gray;
        }
        if (nowMinutes < Cfgglobalsetup.GetInt("everyday_night_start") || nowMinutes >= Cfgglobalsetup.GetInt("everyday_night_end") || Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_EveryDay_Get_PowerNight, 0) == 1)
        {
            Night.FindChild("submit").GetComponent<BoxCollider>().enabled = false;
            Night.FindChild("submit").GetComponent<UISprite>().color = Color.gray;
        }
        // The "not get" label appears only once the window has ended; before the start the button
        // is grey but keeps its label.
        if (nowMinutes >= Cfgglobalsetup.GetInt("everyday_noon_end"))
        {
            Noon.FindChild("submit/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.everydaypower_not_get);
        }
        if (nowMinutes >= Cfgglobalsetup.GetInt("everyday_night_end"))
        {
            Night.FindChild("submit/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.everydaypower_not_get);
        }
        // Checked after the end-time case, so the claimed label wins when both apply.
        if (Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_EveryDay_Get_PowerNoon, 0) == 1)
        {
            Noon.FindChild("submit/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.checkIn_sevenGot);
        }
        if (Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_EveryDay_Get_PowerNight, 0) == 1)
        {
            Night.FindChild("submit/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.checkIn_sevenGot);
        }
    }
    private void SetInfo(Transform parent,params int[] paras)
    {
        parent.FindChild("des").GetComponent<UILabel>().text = TextManager.GetText_S(paras[1]);
        // For example, a config count of 50 shows "×50".
        parent.FindChild("count").GetComponent<UILabel>().text = string.Format("×{0}", paras[2]);
    }
}
