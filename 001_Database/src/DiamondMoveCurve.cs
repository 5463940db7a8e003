/*
 * Flies a copy of a diamond sprite from its position to m_endObj along two eased curves that meet
 * at a random bend point, then destroys the copy and this component. Begin builds both curves, has
 * AchievementPanel create the copy, and starts UpdateCurves on a shared coroutine host. That
 * coroutine calls UpdatePos each frame, and UpdatePos walks m_curCurveIndex through allCurves.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class DiamondMoveCurve : MonoBehaviour
{
    private Vector3 m_startPos;
    public GameObject m_endObj;
    private Vector3 m_endPos;
    List<EasyMath.ComplexCurve> allCurves = new List<EasyMath.ComplexCurve>();

    private GameObject m_newDia;
    private GameObject m_dia;

    private EasyMath.ComplexCurve m_tickingCurves;

    private const float SecontCurveTime = 1.3f;

    private const float Radius = 0.8f;
    private const float Radius_up = 0.5f;
    private const float TotalCurveTime = 1.0f;
    private const float FirstCurveTime = 0.5f;
    private const float SecondCurveTime = 0.5f;
    private int m_curCurveIndex = 0;
    public void Begin()
    {
        AchievementPanel aPanel = UIManager.Instance.FindUISceneByType<AchievementPanel>();
        
        //钻石的偏移系数
        Vector2 randomVec = Random.insideUnitCircle.normalized*Random.Range(0.6f, 1f);
        m_dia = this.transform.FindChild("DiamdFrame/DiamdSp").gameObject;
        
        //起始 和 终点
        m_startPos = m_dia.transform.position;
        m_endPos = m_endObj.transform.position;
        //两条曲线的插入带你
        Vector2 insertPos = m_startPos + new Vector3(randomVec.x*(Radius*0.5f), randomVec.y*(Radius*0.5f));
        //曲线1
        allCurves.Add(new EasyMath.ComplexCurve(FirstCurveTime, m_startPos, insertPos, EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeOut));
        //曲线2
        allCurves.Add(new EasyMath.ComplexCurve(SecondCurveTime, insertPos, m_endPos, EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeOut));
        //远处的钻石打印
        m_newDia = aPanel.CopyDiamondGameObject(m_startPos);

        //新的钻石到达轨迹后消失
        m_curCurveIndex = 0;
        Common.Root.coro.StartCoroutine(UpdateCurves());
    }

    /// <summary>
    /// Returns true on frames where no position was written. That is the first call, which only
    /// selects curve 0, and each call where the current curve finishes and the next curve, or null
    /// after the last, is selected.
    /// </summary>
    bool UpdatePos(float deltaTime)
    {
        bool result = true;
        if (m_tickingCurves != null)
        {
            Vector3? pos = m_tickingCurves.UpdateCurvePosByDeltaTime(deltaTime);
            if (pos != null)
            {
                m_newDia.transform.position = (Vector3)pos;
                result = false;
            }
            else
            {
                //更新curvedata
                m_curCurveIndex++;
                result = true;
            }
        }
        if (result)
        {
            if (m_curCurveIndex < allCurves.Count)
            {
                this.m_tickingCurves = allCurves[m_curCurveIndex];
            }
            else
            {
                this.m_tickingCurves = null;
            }
        }
        return result;
    }


    //update
    System.Collections.IEnumerator UpdateCurves()
    {
        float beiginTime = 0f;
        yield return new WaitForEndOfFrame();
        // Ends after TotalCurveTime (1 second) of frame time, or once UpdatePos reports a finish
        // with the index at 2, meaning both curves are done, whichever comes first.
        while (beiginTime < TotalCurveTime)
        {
            beiginTime += Time.deltaTime;
            // Stops moving the diamond once the AchievementPanel is no longer open.
            if (UIManager.Instance.FindUISceneByType<AchievementPanel>() == null)
            {
                yield break;
            }
            if (UpdatePos(Time.deltaTime) && m_curCurveIndex == 2)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        this.allCurves.Clear();
        this.m_tickingCurves = null;
        Destroy(m_newDia);
        // Destroys only this component, not its GameObject.
        Destroy(this);
    }
}
