/*
 * Shows a reusable yes/no dialog that reports the player's choice through a callback, at most
 * once, and can answer by itself after a countdown. OpenWith reuses an open panel or opens a new
 * one, then stores the text, callback and timeout in fields. OnUIResLoaded binds the buttons and
 * labels and copies in the stored text. Update counts down whole seconds, shows the remaining
 * count on the chosen button, and at zero runs that button's handler. Both handlers clear the
 * callback after calling it and close the scene.
 */
using Common;
using UnityEngine;

public class ConfirmPanel : UIScene
{
    private UILabel lblDesc;
    private UILabel lblOk;
    private UILabel lblNo;
    private string strDesc;
    private string strOk;
    private string strNo;
    /// <summary>
    /// Countdown length in seconds. Update acts only while this is above zero, so -1 or 0 means the
    /// dialog never answers by itself.
    /// </summary>
    private int timeOut = -1;
    /// <summary>
    /// Picks which button shows the countdown and which handler runs when it reaches zero.
    /// </summary>
    private bool timeOutForOk = true;
    /// <summary>
    /// Collects frame time until a full second has passed, so the count drops once per second
    /// whatever the frame rate.
    /// </summary>
    private float timeDelta = 0;
    public delegate void CallbackDelegate(bool isOk);
    /// <summary>
    /// Cleared after its first call, so a click followed by the timeout, or a double click, reports
    /// only once.
    /// </summary>
    private CallbackDelegate callback;

    public static ConfirmPanel Open()
    {
        ConfirmPanel ui = UIManager.Instance.FindUISceneByType<ConfirmPanel>();
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<ConfirmPanel>( "UI/Panel/Guild/ConfirmPanel", true, true);
        }
        else
        {
            ui.gameObject.SetActive(true);
        }

        return ui;
    }

    public static ConfirmPanel OpenWith(string desc, string _strOk, string _strNo, CallbackDelegate _callback = null,int _timeOut = -1,bool _timeOutForOk = true)
    {
        ConfirmPanel ui = Open();
        ui.callback = _callback;
        ui.timeOut = _timeOut;
        ui.strDesc = desc;
        ui.strOk = _strOk;
        ui.strNo = _strNo;
        ui.timeOutForOk = _timeOutForOk;
		// On a reused panel the labels already exist, so the new text is written now. Otherwise
		// OnUIResLoaded copies the stored strings once it finds the labels.
		if (ui.hasLoaded)
		{
			ui.lblDesc.text = ui.strDesc;
			ui.lblOk.text = ui.strOk;
			ui.lblNo.text = ui.strNo;
		}
		// Reset so that a reopened dialog starts its countdown with a full first second.
		ui.timeDelta = 0;
		
        return ui;
    }
    public static ConfirmPanel OpenWith(string info, CallbackDelegate _callback = null)
    {
        // Uses the localized default texts for both buttons and no countdown.
        return OpenWith(info, Locale.TextManager.GetText_S(Locale.TextDef.C_4), Locale.TextManager.GetText_S(Locale.TextDef.D_4), _callback);
    }
    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("BtnOk").gameObject).onClick += BtnOkHandler;
        UIEventListener.Get(rootTransform.Find("BtnNo").gameObject).onClick += BtnCancelHandler;

		lblDesc = rootTransform.FindChild("LblDesc").GetComponent<UILabel>();
		lblOk = rootTransform.FindChild("BtnOk/Label").GetComponent<UILabel>();
		lblNo = rootTransform.FindChild("BtnNo/Label").GetComponent<UILabel>();
		lblDesc.text = strDesc;
		lblOk.text = strOk;
		lblNo.text = strNo;
	}
	
	void	Update()
	{
		if (timeOut > 0 && hasLoaded)
		{
			if (timeOutForOk)
			{
				// The label is rewritten every frame, for example strOk "OK" with timeOut 5 gives
				// "OK(5)".
				lblOk.text = strOk+"("+ timeOut + ")";
			}
			else
			{
				lblNo.text = strNo + "(" + timeOut + ")";
			}
		    timeDelta += Time.deltaTime;
		     // Only one second is taken per frame. Example: the time adds up to 1.02, so timeDelta
		     // becomes 0.02 and timeOut goes from 5 to 4.
		     if(timeDelta > 1)
		     {
		         timeDelta -= 1;
		         timeOut--;
		     }
			if (timeOut <= 0)
			{
				if (timeOutForOk)
				{
					BtnOkHandler(null);
				}
				else
				{
					BtnCancelHandler(null);
				}
			}
		}
	}

    void BtnOkHandler(GameObject go)
    {
        // With no callback, the button only closes the scene.
        if (callback != null)
        {
            callback(true);
            callback = null;
        }
        UIManager.Instance.CloseScene(this);
    }
    void BtnCancelHandler(GameObject go)
    {
        if (callback != null)
        {
            callback(false);
            callback = null;
        }
        UIManager.Instance.CloseScene(this);
    }
}
