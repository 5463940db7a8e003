/*
 * Moves a pooled drop effect along three chained curves: a rise, a fall onto the terrain, then,
 * after a 0.7 s pause, a flight to the local player's body. The static Play method loads the
 * prefab by type number and calls Init on the loaded effect. Init plans the curves from the start
 * position and the random horizontal direction chosen in OnCreate, shortened by the scene
 * navigator's raycast. Tick advances the current curve through UpdatePos, and Finish passes code
 * and specialID to endFunc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Xft;
using Common;

public class VFXiTweenSplicer : VFXffect
{
	private const float msr_waitingTimeBeforeThirdCurve = 0.7f;

	private static readonly string msr_itemDropEffectPath = "other/vfx_26_";

	private static float ms_totalCurveTime = 1.8f;

	private static float ms_firstCurveTime = 0.15f;

	private static float ms_secondCurveTime = 0.5f;

	private static float ms_thirdCurveTime = 0.35f;

	private static float ms_radius = 5.0f;

	private static float ms_radius_up = 0.3f;

	private static float ms_radius_down = 0.7f;

	private static float ms_effectApproachingSpeed = 8.0f;

	private static float ms_effectApproachingSpeedMin = 0.8f;

	private static float ms_effectApproachingSpeedMax = 2.0f;

	private static Vector3 ms_HUDLabelOffset = Vector3.up * 50.0f;

	private XffectComponent effectComponent = null;

	private EasyMath.ComplexCurve tickingCurve = null;

	private List<EasyMath.ComplexCurve> allCurves = new List<EasyMath.ComplexCurve>();

	private float m_curScale = 1.0f;

	/// <summary>
	/// Pause before the third curve starts moving; Init resets it for each use.
	/// </summary>
	private float m_waitingTimeBeforeThirdCurveLeft = msr_waitingTimeBeforeThirdCurve;

	private Vector3 m_upCurvePoint = Vector3.zero;

	private Vector3 m_downCurvePoint = Vector3.zero;

	private int m_curCurveIndex = 0;

	private bool m_started = false;

	public int specialID = 0;

	private Vector3 m_dir;

	public Vector3 myPos
	{
		get { return m_transform.position; }
		set { m_transform.position = value; }
	}

	public ulong code;

	public Action<ulong, int> endFunc = null;

	private Vector3 posFix = new Vector3(0, 1, 0);

	protected override bool OnCreate()
	{
		bool ret = base.OnCreate();

		// The normalized vector is scaled by a random length from 0.3 to 1, so with ms_radius 5
		// the planned landing lies 1.5 to 5 units away horizontally.
		Vector2 tempv = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(0.3f, 1f);
		m_dir = new Vector3(tempv.x, 0, tempv.y);

		m_curCurveIndex = 0;
		if (allCurves != null)
		{
			allCurves.Clear();
		}

		tickingCurve = null;

		effectComponent = GetComponent<XffectComponent>();

		return ret;
	}

	public void Init(Vector3 startPos, ulong tagCode, Action<ulong, int> endCallBack = null, string showText = null)
	{
		myPos = startPos;
		code = tagCode;
		endFunc = endCallBack;

		Vector3 endDis = m_dir * ms_radius; // 前置计算终点落脚位置
		//计算范围，并寻找位置
		Vector2 src = new Vector2(startPos.x, startPos.z);
		// Despite its name, dir is the far endpoint in x/z: the start plus the planned offset.
		Vector2 dir = new Vector2(startPos.x + endDis.x, startPos.z + endDis.z);
		Vector2 hit = dir;
		PelnoTra.Character chara = GameUtil.GetEntityFromWorldState<PelnoTra.Character>(tagCode);
		if (chara != null)
		{
			PelnoTra.Scene curScene = chara.scene;
			if (curScene != null)
			{
				PelroTo.Navigator curNav = curScene.navigator;
				bool checkRegion = curNav != null;
				if (checkRegion)
				{
					// When Raycast2d returns true, the offset is cut to the hit point. With no
					// character, scene or navigator, the full offset is kept.
					if (curNav.Raycast2d(src, dir, out hit))
					{
						endDis = new Vector3(hit.x - src.x, 0, hit.y - src.y);
					}
				}
			}
		}

		// Example: start (0,0,0) and offset (4,0,0) give an up point of (1.2,1.5,0) and a terrain
		// point at x = 1.2 + 2.8 = 4.0, so the two points split the offset 0.3 to 0.7.
		m_upCurvePoint = myPos + new Vector3(endDis.x * ms_radius_up, 1.5f, endDis.z * ms_radius_up); //起始地面两个权重点    
		m_downCurvePoint = BaseScene.GetTerrainPosition(m_upCurvePoint.x + endDis.x * ms_radius_down, m_upCurvePoint.z + endDis.z * ms_radius_down);//寻址环境地形高度

		m_waitingTimeBeforeThirdCurveLeft = msr_waitingTimeBeforeThirdCurve;

		//计算最开始的三段曲线
		allCurves.Add(CreateFirstCurve());
		allCurves.Add(CreateSecondCurve());
		// The third curve aims at the player's position now; Tick retargets it once the pause
		// ends.
		allCurves.Add(CreateThirdCurve());

		// m_curCurveIndex is 0 here because OnCreate reset it.
		tickingCurve = allCurves[m_curCurveIndex];
		m_started = true;
	}

	protected override void OnRelease()
	{
		if (allCurves != null)
		{
			allCurves.Clear();
		}
		tickingCurve = null;
		m_started = false;
		endFunc = null;
	}

	public override bool Finish(bool notify)
	{
		if (endFunc != null)
		{
			// endFunc runs before base.Finish; OnRelease clears it so a reused effect won't call
			// an old callback.
			endFunc(code, specialID);
		}
		return (base.Finish(notify));
	}

	public override void Tick(float deltaTime)
	{
		if (m_started)
		{
			bool curveEnded = true;
			if (m_curCurveIndex < 3)
			{
				if (m_curCurveIndex == 0)
				{
					curveEnded = UpdatePos(deltaTime);
				}

				// These are separate ifs rather than else-if. When curve 0 ends this tick, the
				// raised index falls through so curve 1 starts in the same frame and overwrites
				// curveEnded with its result. Only the end of the third curve, or a missing curve,
				// leaves curveEnded true.
				if (m_curCurveIndex == 1)
				{
					curveEnded = UpdatePos(deltaTime);
				}

				if (m_curCurveIndex == 2)
				{
					bool needUpdatePos = true;
					if (m_waitingTimeBeforeThirdCurveLeft > 0)
					{
						needUpdatePos = false;

						m_waitingTimeBeforeThirdCurveLeft -= deltaTime;
						// During the pause the effect holds the position where the second curve
						// left it.
						myPos = this.transform.position; //保存当前挂点位置，用于开始调用特效时再次使用
						curveEnded = false;
					}

					if (needUpdatePos)
					{
						//得到玩家位置进行target替换（有可能在等待的过程中，玩家已经走远了，别把特效定死在原位了）
						PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
						if (localPlayer != null)
						{
							Vector3 pos = Vector3.zero;
							if (GameUtil.GetModelBodyPos(localPlayer, ref pos))
							{
								tickingCurve.ResetTargetVector(pos, null);
							}
						}

						curveEnded = UpdatePos(deltaTime);
					}
				}
			}

			// Once the index reaches 3, curveEnded keeps its initial true and the effect finishes.
			if (curveEnded)
			{
				m_started = false;
				Finish(true);
			}
		}
	}

	/// <summary>
	/// With a total of 1.8 s, the rise lasts 0.27 s and the fall 0.9 s.
	/// </summary>
	private EasyMath.ComplexCurve CreateFirstCurve()
	{
		//先上升一段
		return new EasyMath.ComplexCurve(ms_firstCurveTime * ms_totalCurveTime, myPos, m_upCurvePoint, EasyMath.ComplexCurve.iTweenType.easeOutQuad, EasyMath.ComplexCurve.iTweenType.linear);
	}

	private EasyMath.ComplexCurve CreateSecondCurve()
	{
		//再下降至地面
		return new EasyMath.ComplexCurve(ms_secondCurveTime * ms_totalCurveTime, m_upCurvePoint, m_downCurvePoint, EasyMath.ComplexCurve.iTweenType.easeOutQuad, EasyMath.ComplexCurve.iTweenType.easeInQuad);
	}

	private EasyMath.ComplexCurve CreateThirdCurve()
	{
		//最后快速飞行一小段，每帧都处理一次
		EasyMath.ComplexCurve tempCurve = null;
		PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
		if (localPlayer != null)
		{
			Vector3 pos = Vector3.zero;
			// The duration is distance divided by speed, clamped to 0.8 to 2.0 s. For example, 12
			// units gives 1.5 s, and 4 units gives 0.5 s, which is raised to 0.8 s.
			if (GameUtil.GetModelBodyPos(localPlayer, ref pos))
			{
				//如果距离的玩家还远，就让速度快一点，保证接近
				tempCurve = new EasyMath.ComplexCurve(Mathf.Clamp((m_downCurvePoint - pos).magnitude / ms_effectApproachingSpeed, ms_effectApproachingSpeedMin, ms_effectApproachingSpeedMax), m_downCurvePoint, pos, EasyMath.ComplexCurve.iTweenType.easeInCubic, EasyMath.ComplexCurve.iTweenType.easeOutQuad);
			}
			else
			{
				// The fallback stays in place for 0.35 × 1.8 = 0.63 s.
				tempCurve = new EasyMath.ComplexCurve(ms_thirdCurveTime * ms_totalCurveTime, m_downCurvePoint, m_downCurvePoint, EasyMath.ComplexCurve.iTweenType.easeInCubic, EasyMath.ComplexCurve.iTweenType.easeOutQuad);
			}
		}
		else
		{
			//如果玩家不存在（可能跳转场景了），就原地播放3号曲线
			tempCurve = new EasyMath.ComplexCurve(ms_thirdCurveTime * ms_totalCurveTime, m_downCurvePoint, m_downCurvePoint, EasyMath.ComplexCurve.iTweenType.easeInCubic, EasyMath.ComplexCurve.iTweenType.easeOutQuad);
		}

		if (tempCurve != null)
		{
			// Only the third curve gets this scale range.
			tempCurve.ResetScale(0.3f, 1.0f);
		}

		return tempCurve;
	}

	private bool UpdatePos(float deltaTime)
	{
		bool isCurveEnded = true;

		if (tickingCurve != null)
		{
			Vector3? updatePos = tickingCurve.UpdateCurvePosByDeltaTime(deltaTime);
			// A null result means the curve has run out, so the index moves to the next one.
			if (updatePos != null)
			{
				// posFix lifts the effect one unit above each curve point.
				myPos = updatePos.Value + posFix;
				isCurveEnded = false;
			}
			else
			{
				m_curCurveIndex += 1;
				isCurveEnded = true;
			}
		}

		if (isCurveEnded)
		{
			if (m_curCurveIndex < allCurves.Count)
			{
				tickingCurve = allCurves[m_curCurveIndex];
			}
			else
			{
				// After the last curve, tickingCurve becomes null, so later calls return true
				// straight away.
				tickingCurve = null;
			}
		}

		return isCurveEnded;
	}

	private bool UpdateScale(ref float scale)
	{
		if (tickingCurve != null)
		{
			scale = tickingCurve.UpdateScale();
			return true;
		}
		return false;
	}

	public static void Play(PelnoTra.Character tagChara, int typeEnum, string baozhuSound, int specialID = 0, Action<ulong, int> endCallBack = null, string labelText = null)
	{
		//构建exp
		bool initFailed = true;
		if (tagChara != null)
		{
			Vector3 tagPos = Vector3.zero;
			if (GameUtil.GetModelBodyPos(tagChara, ref tagPos))
			{
				// The prefab path is the prefix plus the type number, for example 3 gives
				// "other/vfx_26_3".
				Singleton<VFXManager>.Instance.LoadVFX<VFXiTweenSplicer>(string.Format("{0}{1}", msr_itemDropEffectPath, typeEnum.ToString()), true, (sfx, arr) =>
				{
					// A null effect or an id of 0 counts as a failed load.
					if (sfx != null && sfx.id != 0)
					{
						sfx.specialID = specialID;
						initFailed = false;
						sfx.Init(tagPos, tagChara.code, endCallBack, labelText);
						sfx.Play(true, true, true);
						if (!string.IsNullOrEmpty(baozhuSound))
						{
							EventSound.play(baozhuSound);
						}
					}
				});
			}
		}

		//特效创建失败时，直接执行回调
		if (initFailed && endCallBack != null && tagChara != null)
		{
			// initFailed is cleared only inside the load callback. If it is still true here,
			// endCallBack runs directly with the character's code so the caller is still notified.
			endCallBack(tagChara.code, specialID);
		}
	}
}
