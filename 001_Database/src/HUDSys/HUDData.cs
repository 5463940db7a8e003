/*
 * Base overlay data attached to a host. The constructor looks up the current scheme for a data
 * type and builds an HUDObject from it. Setters forward to that object only when it exists, so a
 * data type with no scheme turns them into no-ops. Subclasses call base Update to refresh the
 * object and call DetailRefrash once per frame to run the dialogue and pliz countdowns. Visibility
 * is the OR of two flags: ForceHide writes one, SysHide writes the other, and each combines its
 * own request with the other's stored value.
 */
using System.Collections.Generic;
using Common;
using PelnoTra;
using Database;

using UnityEngine;

namespace HUDSys
{
	class HUDData
	{
		protected Transform mHead;
		/// <summary>
		/// Seconds left before the dialogue is cleared; zero or less means no countdown is running.
		/// </summary>
		protected float mDialogueTime;
		protected float mPlizTime;
		/// <summary>
		/// When true, the character subclass rebuilds its object during the friend/team check even
		/// if the data type has not changed.
		/// </summary>
		protected bool mDataChange;

		protected bool mForceHideProterty;
		protected bool mSysHideProterty;

		protected Vector3 mHUDLocation;

		protected HUDObject mHUDObject;

		protected ulong mHostCode;

		/// <summary>
		///  create a hud data which can not be accessed outside this class.
		/// </summary>
		protected HUDData(eHUDDataType dataType)
		{
			HUDObjectScheme scheme = Singleton<HUDSchemeManager>.Instance.CurrentScheme.GetScheme(dataType);
			if (scheme != null)
			{
				mHUDObject = new HUDObject(scheme, true);
			}
		}

		public virtual void Release()
		{
			if (mHUDObject != null)
			{
				mHUDObject.Release();
				mHUDObject = null;
			}
		}

		/// <summary>
		/// Builds the replacement first and releases the old object only once the new one exists. A
		/// data type with no scheme therefore keeps the current object rather than leaving none.
		/// </summary>
		protected void Reset(eHUDDataType dataType)
		{
			HUDObject hudObject = null;

			HUDObjectScheme scheme = Singleton<HUDSchemeManager>.Instance.CurrentScheme.GetScheme(dataType);
			if (scheme != null)
			{
				hudObject = new HUDObject(scheme, true);
			}

			if (hudObject != null)
			{
				if (mHUDObject != null)
				{
					mHUDObject.Release();
				}
				mHUDObject = hudObject;
			}
		}

		#region refrash
		public virtual void Refrash() { }

		public virtual bool RefrashLocation() { return false; }

        public virtual void RefrashHost(PelroTo.Entity entity) { }

		public virtual void Update()
		{
			if (mHUDObject != null)
			{
				mHUDObject.Refrash();
			}
		}
		#endregion

		public virtual void SetDialogue(string content, float time)
		{
			SetString(content, eHUDElement.eHUDElement_Dialogue);
			mDialogueTime = time;
		}

		/// <summary>
		/// A non-empty name list for id calls HideAllButSth with the pliz element, and an empty
		/// list reverses that. Time is the number of seconds until DetailRefrash calls SetPliz(0,
		/// 0f); zero disables the countdown.
		/// </summary>
		public virtual void SetPliz(int id, float time)
		{
			if (mHUDObject == null)
				return;

			List<string> plizStr = Singleton<HUDBase>.Instance.GetPlizNames(id);
			if (plizStr.Count > 0)
			{
				mHUDObject.HideAllButSth(eHUDElement.eHUDElement_Pliz);
			}
			else
			{
				mHUDObject.UnHideAllButSth(eHUDElement.eHUDElement_Pliz);
			}
			mHUDObject.SetSprites(plizStr, eHUDElement.eHUDElement_Pliz);
			mPlizTime = time;
		}

		/// <summary>
		/// Counts both timers down by the frame time. For example, 0.05 s left with a 0.033 s frame
		/// leaves 0.017. The next frame goes below zero and clears the element once, because the
		/// timer then stays non-positive.
		/// </summary>
		protected void DetailRefrash()
		{
			if (mDialogueTime > 0f)
			{
				mDialogueTime -= Time.deltaTime;
				if (mDialogueTime <= 0f)
				{
					SetString("", eHUDElement.eHUDElement_Dialogue);
				}
			}

			if (mPlizTime > 0f)
			{
				mPlizTime -= Time.deltaTime;
				if (mPlizTime <= 0f)
				{
					SetPliz(0, 0f);
				}
			}
		}

		#region set's
		/// <summary>
		///  send var to HUDObject.
		/// </summary>
		public virtual void SetString(string var, eHUDElement element)
		{
			// Visibility changes only for the dialogue element: a non-empty string hides the other
			// elements around it, and null or empty undoes that.
			ShowElement(!string.IsNullOrEmpty(var), element);

			if (mHUDObject != null)
			{
				mHUDObject.SetString(var, element);
			}
		}

		public virtual void SetString(string var, Color color, eHUDElement element)
		{
			if (mHUDObject != null)
			{
				mHUDObject.SetString(var, color, element);
			}
		}

		public virtual void SetString(string var, Color color, eHUDCombatMsgType combatMsgType)
		{
			if (mHUDObject != null)
			{
				mHUDObject.SetString(var, color, combatMsgType);
			}
		}

		public virtual void SetInt(int var, eHUDElement element)
		{
			if (mHUDObject != null)
			{
				mHUDObject.SetInt(var, element);
			}
		}

		public virtual void SetFloat(float var, eHUDElement element)
		{
		}

		public virtual void SetSprite(string var, eHUDElement element)
		{
			if (mHUDObject != null)
			{
				mHUDObject.SetSprite(var, element);
			}
		}
		#endregion

		private void ShowElement(bool isShow, eHUDElement element)
		{
			if (mHUDObject == null)
				return;

			if (element == eHUDElement.eHUDElement_Dialogue)
			{
				if (isShow)
				{
					mHUDObject.HideAllButSth(element);
				}
				else
				{
					mHUDObject.UnHideAllButSth(element);
				}
			}
		}

		/// <summary>
		/// The scheme's own Hide flag is ORed in before storing, so ForceHide(false) still hides
		/// when the scheme is marked hidden. The system flag is also applied. Nothing is stored
		/// when no object exists.
		/// </summary>
		public void ForceHide(bool isHide)
		{
			if (mHUDObject != null)
			{
				isHide |= mHUDObject.Scheme.Hide;
				mHUDObject.Hide(isHide || mSysHideProterty);
				mForceHideProterty = isHide;
			}
		}

		protected void SysHide(bool isHide)
		{
			// While the host's state machine holds the invisible state, the overlay is hidden whatever the
			// caller asks.
			if (Host != null && Host.pfsm.IsExistState((uint)RoleState.Invisible))
			{
				isHide = true;
			}

			// The stored system flag includes the invisible override. SysHideControl compares
			// against it so that SysHide is called only on a change.
			if (mHUDObject != null)
			{
				mHUDObject.Hide(mForceHideProterty | isHide);
				mSysHideProterty = isHide;
			}
		}

		internal virtual void Property_slot_AttributeChange_float(Character owner, RolebaseAttribute type, float value) { }

		internal virtual void Property_slot_AttributeChange_int(Character owner, RolebaseAttribute type, int value, bool relativeValue) { }

		internal virtual void Property_slot_AttributeChange_str(Character owner, RolebaseAttribute type, string value) { }

		internal virtual void Player_slot_PlayerTargetChanged(ulong targetCode) { }

        public HUDObjectScheme Scheme
        {
            get
            {
                if (mHUDObject == null)
                    return null;
                return mHUDObject.Scheme;
            }
        }

		/// <summary>
		/// Null here, so the invisible check in SysHide only takes effect in subclasses that
		/// override this.
		/// </summary>
		public virtual PelroTo.Entity Host
		{
			get { return null; }
		}

		public ulong HostCode
		{
			get { return mHostCode; }
		}
	}
}
