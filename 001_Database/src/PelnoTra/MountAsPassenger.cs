/*
 * Keeps a Player or Npc riding as a passenger. OnEnable stores the skin root's parent and sets the
 * character's passenger flag. Each update fetches the passenger animation from the mount skin
 * config until it is found, keeps it looping and pins the root at its parent's origin.
 * SetOutCondition, called from outside, detaches the character from its driver, restores the
 * parent and sets the flag that sends CheckTransImp to Idle. OnDisable fixes the world scale and
 * the render layer. For the local player, the main panel's pet view is refreshed on each change.
 */
using PelroTo;
using UnityEngine;

namespace PelnoTra
{
	public class MountAsPassenger : EntityFState
	{
		Character m_hostCharacter;
		bool outToMoutState;
		Transform m_oldParent;
		Character m_driver;

		/// <summary>
		/// Only a Player driver has its passengers removed. The root goes back to the parent saved
		/// in OnEnable.
		/// </summary>
		public void SetOutCondition()
		{
			outToMoutState = true;

			if (m_driver != null)
			{
				if(m_driver is Player)
					m_driver.RemoveAllPassenger();
				m_driver = null;
			}

			if (m_hostCharacter != null)
			{
				m_hostCharacter.skin.root.parent = m_oldParent;
				m_hostCharacter.ResetDirection(0f);
				m_hostCharacter.m_mountAsPassenger = false;
			}
			if (m_hostCharacter != null && m_hostCharacter.IsLocalPlayer())
			{
				MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
				if (mp != null)
				{
					mp.m_rolePet.OnMountedChange();
				}
			}
		}

		public Character driver { get { return m_driver; } }

		public void SetDriver(Character driver)
		{
			m_driver = driver;
		}

		public MountAsPassenger()
			: base(EntityState.MountAsPassenger)
		{

		}
		/// <summary>
		/// Returns false when the host is neither a Player nor an Npc and no character was stored
		/// from an earlier enable.
		/// </summary>
		protected override bool OnEnable()
		{
			if (m_host is Player)
			{
				m_hostCharacter = m_host as Player;
			}
			else if (m_host is Npc)
			{
				m_hostCharacter = m_host as Npc;
			}
			if (m_hostCharacter != null)
			{
				outToMoutState = false;
				m_oldParent = m_hostCharacter.skin.root.parent;
				m_hostCharacter.m_mountAsPassenger = true;
				if(m_hostCharacter.IsLocalPlayer())
				{
					MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
					if(mp != null)
					{
						mp.m_rolePet.OnMountedChange();
					}
				}

				return true;
			}
			return false;
		}

		protected override void OnDisable()
		{
			if (m_hostCharacter != null)
			{
                // Sets the local scale so the world scale equals logicScale whatever the parent's
                // scale. For example, logicScale 1 under a parent with lossy scale 2 gives a local
                // scale of 0.5.
                var parentScale = m_hostCharacter.skin.root.parent.lossyScale;
                var targetScaleValue = m_hostCharacter.logicScale;
				m_hostCharacter.skin.root.localScale = new Vector3(targetScaleValue / parentScale.x, targetScaleValue / parentScale.y , targetScaleValue / parentScale.z);
				m_hostCharacter.m_mountAsPassenger = false;
				// Clearing the animation name makes the next enable look it up again from the
				// config.
				m_mountAnimation = string.Empty;
				if(m_hostCharacter.IsLocalPlayer())
				{
					Scene.GetCameraControl().targetTransform = m_hostCharacter.skin.root;

					Common.UnityUtils.SetLayerRecursively(m_hostCharacter.transform, LayerUtils.LocalPlayer, true);
					MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
					if (mp != null)
					{
						mp.m_rolePet.OnMountedChange();
					}
				}
				else
				{
					Common.UnityUtils.SetLayerRecursively(m_hostCharacter.transform, LayerUtils.RemotePlayer, true);
				}
			}
		}

		string m_mountAnimation = string.Empty;

		protected override bool OnUpdate(float _dt)
		{
			if (string.IsNullOrEmpty(m_mountAnimation))
			{
				if(m_hostCharacter != null)
				{
					// The config is keyed by the character's MountModelID base prop. If no entry
					// is found, the lookup is tried again on the next update.
					Database.CfgMountSkin mountskin = Database.CfgMountSkin.Get(m_hostCharacter.props.GetBaseProp<int>(RolebaseAttribute.MountModelID));
					if (mountskin != null)
					{
						m_mountAnimation = mountskin.passengerMountAnim;
					}
				}
			}
			else
			{
				if (m_hostCharacter != null && m_hostCharacter.skin != null && m_hostCharacter.skin.mainAnimationPlayer != null && !m_hostCharacter.skin.mainAnimationPlayer.IsPlaying(m_mountAnimation))
				{
					m_hostCharacter.skin.mainAnimationPlayer.Play(m_mountAnimation, AnimationManager.WrapMode.Loop, true, 0.2f, 1.0f, 0.0f);
				}

			}
			if (m_hostCharacter != null && m_hostCharacter.skin != null)
			{
				// Keeps the root at the origin of the mount parent so it rides with it.
				m_hostCharacter.skin.root.localPosition = Vector3.zero;
			}
			return base.OnUpdate(_dt);
		}

		protected override uint CheckTransImp(float _dt)
		{
			if(outToMoutState)
			{
				return (uint)EntityState.Idle;
			}
			return m_id;
		}

	}

	
}
