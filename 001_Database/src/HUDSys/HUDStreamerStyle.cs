/*
 * Animates floating combat text over a lifetime split into rise, hold and fall phases. Subclass
 * constructors set the phase lengths and build scale, position and alpha curves with SetAC. Start
 * must then be given an HUDCombat, and records the start time and origin position. Each Update
 * evaluates the curves at the elapsed real time and writes scale, offset position and colour onto
 * the combat. Updates stop changing anything once the lifetime is reached, or after Clear detaches
 * the combat.
 */
using UnityEngine;

namespace HUDSys
{
	class HUDStreamerStyle
	{
		/// <summary>
		/// mLifeTime is recomputed in Start as the sum of the three phases, e.g. 0.2 + 0.5 + 0.3 =
		/// 1.0 for these defaults.
		/// </summary>
		protected float mUpTime = 0.2f, mStayTime = 0.5f, mDownTime = 0.3f, mLifeTime = 1.0f;
		protected float mHeightCoe = 1.0f;
		private float mStartTime, mRunningTime;
		protected Vector3 mScale;
		protected Vector3 mPosition;
		protected AnimationCurve mACScale;
		protected AnimationCurve mACPositionX;
		protected AnimationCurve mACPositionY;
		protected AnimationCurve mACAlpha;
        public float MaxHeight { get; set; }
		private Color mNormalColor = Color.white;
		private Vector3 mOriginPosition = Vector3.zero;
		protected eHUDCombatMsgType mMsgType;
		public eHUDCombatMsgType MsgType { get { return mMsgType; } }
		protected HUDCombat mCombat = null;
		public HUDStreamerStyle(eHUDCombatMsgType msgType)
		{
			mMsgType = msgType;
		}

		public void Start(HUDCombat combat)
		{
			mLifeTime = mUpTime + mStayTime + mDownTime;
			mRunningTime = 0f;
			mStartTime = Time.realtimeSinceStartup;
			mCombat = combat;
			mCombat.Color = mNormalColor;
			mOriginPosition = mCombat.Combat.transform.localPosition;
			// Scales the text texture's height by mHeightCoe, which the subclasses set to their
			// peak scale.
			MaxHeight = mHeightCoe * mCombat.ArrayTexture.height;
		}

		public void Reset()
		{
			mRunningTime = 0;
		}

        internal void Clear()
        {
            mRunningTime = 0f;
            mCombat = null;
        }

		public void Update(float deltaTime)
		{
			if (mCombat == null)
				return;
			if (mRunningTime >= mLifeTime)
			{
				return;
			}

			if (mACScale != null)
			{
				float scale = mACScale.Evaluate(mRunningTime);
				mScale.Set(scale, scale, scale);
				mCombat.Combat.localScale = mScale;
			}

			if (mACPositionX != null ||
				mACPositionY != null)
			{
				float x = mACPositionX != null ? mACPositionX.Evaluate(mRunningTime) : 0;
				float y = mACPositionY != null ? mACPositionY.Evaluate(mRunningTime) : 0;
				mPosition.Set(x, y, 0);
				mCombat.Combat.localPosition = mOriginPosition + mPosition;
			}

			if (mACAlpha != null)
			{
				float alpha = mACAlpha.Evaluate(mRunningTime);
				mNormalColor.a = alpha;
			}
			mCombat.Color = mNormalColor;

			// Elapsed time comes from the unscaled clock after evaluating. Each frame therefore
			// shows the curves at the time reached in the previous frame, starting at 0 right
			// after Start.
			mRunningTime = Time.realtimeSinceStartup - mStartTime;
		}

		public void SetNormalColor(Color color)
		{
			mNormalColor = color;
		}

		public void Move(Vector3 dis)
		{
			// Shifts the origin so later curve offsets are added to the moved position. Start must
			// have set the combat first.
			mOriginPosition += dis;
			mCombat.Combat.localPosition = mOriginPosition;
		}

		protected void SetAC(float startValue, float middleValue, float endValue, ref AnimationCurve ac)
		{
			// Keys sit at 0, rise end, hold end and lifetime, with the middle value held between
			// the two inner keys. With 0.2/0.5/0.3 the keys are 0, 0.2, 0.7 and 1.0.
			ac = new AnimationCurve();
			ac.AddKey(0f, startValue);
			ac.AddKey(mUpTime, middleValue);
			ac.AddKey(mUpTime + mStayTime, middleValue);
			ac.AddKey(mUpTime + mStayTime + mDownTime, endValue);
		}
	}

	internal class HUDStreamerStyle_SelfOrFriend : HUDStreamerStyle
	{
		float mAngleA = 80f, mAngleB = 75f;
		float mDisA = 20f, mDisB = 100f;
		public HUDStreamerStyle_SelfOrFriend(bool isLeft, float maxScale, eHUDCombatMsgType msgType)
			: base(msgType)
		{
			mUpTime = 0.2f;
			mStayTime = 0.3f;
			mDownTime = 0.3f;

			SetAC(0.5f, maxScale, 0.5f, ref mACScale);
			// Left mirrors the angle across the vertical. At 80 degrees and distance 20 the first
			// point is about (3.5, 19.7) on the right and (-3.5, 19.7) on the left. The second
			// point, at 75 degrees and 100, is about (25.9, 96.6).
			float aA = isLeft ? (180 - mAngleA) : mAngleA;
			float aB = isLeft ? (180 - mAngleB) : mAngleB;
			aA = aA * Mathf.Deg2Rad;
			float aBRad = aB * Mathf.Deg2Rad;
			float xA = Mathf.Cos(aA) * mDisA;
			float yA = Mathf.Sin(aA) * mDisA;
			float xB = Mathf.Cos(aBRad) * mDisB;
			float yB = Mathf.Sin(aBRad) * mDisB;
			SetAC(0, xA, xB, ref mACPositionX);
			SetAC(0, yA, yB, ref mACPositionY);
			SetAC(1, 1, 0, ref mACAlpha);
			mHeightCoe = maxScale;
		}
	}

	internal class HUDStreamerStyle_Enemy : HUDStreamerStyle
	{
		float mAngleA = 80f, mAngleB = 75f;
		float mDisA = 60f, mDisB = 300f;
		public HUDStreamerStyle_Enemy(bool isLeft, float maxScale, eHUDCombatMsgType msgType)
			: base(msgType)
		{
			mUpTime = 0.2f;
			mStayTime = 0.2f;
			mDownTime = 1f;

			SetAC(0.5f, maxScale, 0.5f, ref mACScale);
			// Same path shape as the friendly style but three times farther: about (10.4, 59.1)
			// then (77.6, 289.8) on the right, over 1.4 s with a one-second fade.
			float aA = isLeft ? (180 - mAngleA) : mAngleA;
			float aB = isLeft ? (180 - mAngleB) : mAngleB;
			aA = aA * Mathf.Deg2Rad;
			float aBRad = aB * Mathf.Deg2Rad;
			float xA = Mathf.Cos(aA) * mDisA;
			float yA = Mathf.Sin(aA) * mDisA;
			float xB = Mathf.Cos(aBRad) * mDisB;
			float yB = Mathf.Sin(aBRad) * mDisB;
			SetAC(0, xA, xB, ref mACPositionX);
			SetAC(0, yA, yB, ref mACPositionY);
			SetAC(1, 1, 0, ref mACAlpha);
            mHeightCoe = maxScale;
		}
	}

	internal class HUDStreamerStyle_BuffEffect : HUDStreamerStyle
	{
		float mAngleA = 80f, mAngleB = 75f;
		float mDisA = 60f, mDisB = 300f;
		public HUDStreamerStyle_BuffEffect(bool isLeft,  eHUDCombatMsgType msgType)
			: base(msgType)
		{
			mUpTime = 0.2f;
			mStayTime = 0.5f;
			mDownTime = 0.3f;

			// Scale rises from 0.5 to 1 and stays there. The text moves only to the first point
			// and holds, fading out during the last 0.3 s.
			SetAC(0.5f,1, 1, ref mACScale);
			float aA = isLeft ? (180 - mAngleA) : mAngleA;
			aA = aA * Mathf.Deg2Rad;
			float xA = Mathf.Cos(aA) * mDisA;
			float yA = Mathf.Sin(aA) * mDisA;
			SetAC(0, xA, xA, ref mACPositionX);
			SetAC(0, yA, yA, ref mACPositionY);
			SetAC(1, 1, 0, ref mACAlpha);
			mHeightCoe = 1.0f;
		}
	}
}
