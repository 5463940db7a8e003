/*
 * Drives a timed progress bar and a collect button for task steps, with each method returning the
 * bool? that an Actuator action returns. IsOpen names and resets the bar, and SetTime and
 * SetAnimation configure it. IsOver is then polled: it advances progress from real time, plays the
 * animation once and closes the bar when progress reaches 1. OpenTipsBtn and IsClik handle a
 * collect prompt that is cancelled when the player walks away.
 */
using Database;
using PelnoTra;
using UnityEngine;
using Common;

namespace TaskSys
{
	class ReadBarAction
	{
		Vector3 mTargetPos = new Vector3();

		public ReadBarAction()
		{
			TaskUIModule.Instance().ResetActionUI();
		}

		bool? mIsClik = false;
		string mAnimation = "huaquanquan1";
		bool mIsPlay = false;
		float mTime = 0;
		float mSpeed = 0.01f;
		float mStartTime = 0;
		float mValue = 0;
		string mName = "";

		/// <param name="name">地图脚本中，读条的名字</param>
		public bool? IsOpen(string name)
		{
			mValue = 0;
			mName = name;
			return true;
		}

		/// <summary>
		/// 读条时间
		/// </summary>
		/// <param name="time">毫秒</param>
		public void SetTime(float time)
		{
			// Converts milliseconds to seconds, so 3000 gives 3; a value of 0 makes IsOver advance
			// in fixed steps instead.
			mTime = time / 1000;
		}

		/// <summary>
		/// 读条 动作
		/// </summary>
		public void SetAnimation(string animation)
		{
			if (!string.IsNullOrEmpty(animation))
			{
				GameUtil.MountDown();
			}
			mAnimation = animation;
		}

		public bool? OpenBtn(string name, bool haveRB = true)
		{
			if (haveRB)
			{
				TaskUIModule.Instance().InitClikBtn(name, () =>
				{
					mIsClik = true;
				});
				TaskUIModule.Instance().CountDown(0);
			}
			else
			{
				mIsClik = true;
			}
			mIsPlay = false;
			return true;
		}

		private bool TimeOver()
		{
			if (mStartTime == 0)
			{
				mStartTime = Time.realtimeSinceStartup;
			}
			// Fraction of mTime that has passed; CountDown receives the remaining part, so 1 s
			// into 4 s gives 0.75.
			var value = (Time.realtimeSinceStartup - mStartTime) / mTime;
			TaskUIModule.Instance().CountDown(1 - value);
			return value >= 1;
		}

		/// <summary>
		/// 读条
		/// </summary>
		/// <returns>结束标记</returns>
		public bool? IsOver()
		{
			if (mValue >= 1)
			{
				GameUtil.GetLocalPlayer().Play("idle", WrapMode.Loop);
				TaskUIModule.Instance().CloseReadbar();
				mValue = 0;
				return true;
			}

			// mIsPlay stops the animation from restarting on later polls while progress is still
			// 0.
			if (mValue == 0 && !mIsPlay)
			{
				GameUtil.GetLocalPlayer().DoDance(mAnimation, mTime);
			}
			mIsPlay = true;
			if (mStartTime == 0)
			{
				mStartTime = Time.realtimeSinceStartup;
			}
			if (mTime != 0)
			{
				mValue = (Time.realtimeSinceStartup - mStartTime) / mTime;
			}
			else
			{
				// With no duration the bar grows by 0.01 per call and finishes after 100 polls.
				mValue += mSpeed;
			}
			TaskUIModule.Instance().ReadBar(mValue, mName);
			return false;
		}

		/// <summary>
		/// 关读条
		/// </summary>
		/// <param name="closeDirect">是否立即关闭</param>
		/// <returns>结束标记</returns>
		public bool? Close(bool closeDirect = false)
		{
			// Also ends at once when mTime is 0, which keeps the division below off a zero
			// duration.
			if ((mValue >= 1 || mTime == 0) || closeDirect)
			{
				TaskUIModule.Instance().CloseReadbar();
				mValue = 0;
				return true;
			}
			if (mValue == 0)
			{
				GameUtil.GetLocalPlayer().DoDance(mAnimation, mTime);
			}
			if (mStartTime == 0)
			{
				mStartTime = Time.realtimeSinceStartup;
			}
			mValue = (Time.realtimeSinceStartup - mStartTime) / mTime;
			return false;
		}

		public void PlayIdle()
		{
			GameUtil.GetLocalPlayer().Play("idle", WrapMode.Loop);
		}

		public void Clik()
		{
			TaskUIModule.Instance().ClikBtn();
		}

		public bool? IsClik
		{
			get
			{
				var dir = GameUtil.GetLocalPlayer().transform.localPosition - mTargetPos;
				// Moving more than 5 units from the target position sets the result to null, and
				// it stays null until OpenTipsBtn runs again.
				if (dir.magnitude > 5)
				{
					mIsClik = null;
					TaskUIModule.Instance().ShowCollectBtn(false);
				}
				return mIsClik;
			}
		}

		/// <summary>
		/// 是否打开提示条
		/// </summary>
		public bool? OpenTipsBtn(int itemID, Vector3 targetPos)
		{
			mIsClik = false;
			mTargetPos = targetPos;
			TaskUIModule.Instance().ShowCollectBtn(true, itemID, () =>
			{
				TaskUIModule.Instance().ShowCollectBtn(false, 0);
				mIsClik = true;
				GameUtil.MountDown();
			});
			return true;
		}
	}
}
