/*
 * Keeps the base login panel check and the base login message, passing both overrides straight to
 * LoginFunc.
 */
using Common;
using Common.GameManager;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;


public class LoginFuncNormal : LoginFunc 
{
    public override void PlatformLoginPanel(object obj = null)
    {
        base.PlatformLoginPanel();
    }

    public override void PlatformLogin()
    {
        base.PlatformLogin();
    }
}
