using UnityEngine;

/// <summary>
/// The recharge activity panel's page of operator activities (one activity type at a time).
/// </summary>
public class RechargeOpteratorActivity : MonoBehaviour
{
    /// <summary>
    /// The activity tabs, counted from Start (the panel walks five of them).
    /// </summary>
    public enum TType
    {
        Start,
    }

    /// <summary>
    /// The activity type this page shows; the panel sets it right after adding the page.
    /// </summary>
    int m_type;

    public void SetType(int type)
    {
        m_type = type;
    }
}
