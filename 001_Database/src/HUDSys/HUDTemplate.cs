using System.Collections.Generic;
using UnityEngine;

namespace HUDSys
{
/// <summary>
/// Sits on each template object of the HUD library: which unit it builds and which elements
/// that unit holds.
/// </summary>
public class HUDTemplate : MonoBehaviour
{
    public eHUDUnit hudUnitType = eHUDUnit.HUD_Unit_NULL;
    public List<eHUDElement> hudElements = new List<eHUDElement>();

    public bool HaveElement(eHUDElement element)
    {
        return hudElements != null && hudElements.Contains(element);
    }
}
}
