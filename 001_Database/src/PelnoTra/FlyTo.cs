/*
 * Flies the local player's skin root from a start point to a destination read from the state
 * command, one step per update. OnEnter reads the command and resets the flight. Each OnUpdate
 * turns the root toward the destination, pitches it and moves it along its own forward axis.
 * UpdateFlyState then moves through four phases: None, TakeOff, Highest and FallOff. Within 15
 * units of the destination it marks the flight as arrived, loads a landing effect and calls
 * OnArrive half a second later. OnArrive places the player, hands movement back to the player
 * controller and sets outToIdleState, which makes CheckTransImp leave for Idle.
 */
using System;
using UnityEngine;
using PelroTo;
using MapElement;
using Common;
namespace PelnoTra
{
	public class FlyTo : EntityFState
	{
		/// <summary>
		/// Seconds spent in the Highest phase before FallOff starts; highestPointRemainTimer counts
		/// up to it.
		/// </summary>
		float fanGenTouAnimTime = 0.5f;

		Vector3 startPos;
		Vector3 destinationPos;
		float verticalSpeed = 0;
		float horizontalSpeed = 0;
		float rememberSpeed = 0;
		bool transferWithMount;
		float distance;
		Transform _localPlayer;
		EntityFSM _localFsm;
		bool isArrive = false;
		int frameCount = 0;
		bool outToIdleState;

		enum FlyState
		{
			None,
			TakeOff,
			Highest,
			FallOff,
		}

		FlyState curState;
		int flying;

		bool highestPoint;

		float highestPointRemainTimer;

		Vector3 tmpV;

		public FlyTo()
			: base(EntityState.FlyTo)
		{
		}

		VFXffect effect;

		/// <summary>
		/// The command fields must be read in this order: start, destination, speed, then the mount
		/// flag. Both speeds start equal to the command speed, and rememberSpeed keeps that value
		/// as the ceiling for the FallOff phase. curState is not reset here; the arrival branch
		/// sets it back to None so the next flight begins with TakeOff.
		/// </summary>
		protected override bool OnEnter()
		{
			m_cmd = GetParent().GetUserData() as CtrCmd;

			DataReader data = m_cmd.CreateReader();
			startPos = data.Read<Vector3>();
			destinationPos = data.Read<Vector3>();
			horizontalSpeed = data.Read<float>();
			verticalSpeed = horizontalSpeed;
			transferWithMount = data.Read<bool>();
			_localPlayer = m_host.skin.root;
			_localFsm = m_host.fsm;
			outToIdleState = false;
			highestPoint = false;
			highestPointRemainTimer = 0;
			isArrive = false;
			distance = Vector3.Distance(startPos, destinationPos);
			rememberSpeed = horizontalSpeed;

			return true;
		}

		/// <summary>
		/// Unloads the landing effect stored by the LoadVFX callback so it does not outlive the
		/// state.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			if (effect != null)
			{
				Singleton<VFXManager>.Instance.Unload(effect);
				effect = null;
			}
		}

		protected override bool OnUpdate(float _dt)
		{
            // After arrival, updates do nothing while OnArrive's timer is pending.
            if (isArrive)
            { 
                return true; 
            }

			
			EventSound.play("other_trigger_fly");
			_localPlayer.LookAt(destinationPos);

			// The pitch shrinks as the player nears the destination. With a total distance of 100
			// and 50 left, rotateX is 22.5 and the pitch is -22.5; at the start it is 45, which
			// the clamp limits to -35.
			float rotateX = Mathf.Min(1, Vector3.Distance(_localPlayer.position, destinationPos)/distance) * 45f;

			_localPlayer.rotation = _localPlayer.rotation * Quaternion.Euler(Mathf.Clamp(-rotateX, -35f, 35f), 0, 0);
			// Vector3.forward has zero x and y, so the step is Time.fixedDeltaTime * rememberSpeed
			// along local z. For example, 0.02 * 20 gives 0.4 units.
			tmpV = Vector3.forward * Time.fixedDeltaTime * rememberSpeed;
			tmpV.y = Vector3.forward.y * Time.fixedDeltaTime * verticalSpeed;
			tmpV.x = Vector3.forward.x * Time.fixedDeltaTime * horizontalSpeed;

			// Translate uses local space by default, so the step follows the pitched facing set
			// just above.
			_localPlayer.Translate(tmpV);

			UpdateFlyState();

			DrawGimzosFlyPath();
			return true;
		}
		
		/// <summary>
		/// Every third update it drops a small GameObject with AutoDestory at the current position,
		/// marking the flight path; frameCount carries the count between updates.
		/// </summary>
		void DrawGimzosFlyPath()
		{
			frameCount++;
			if (frameCount >= 3)
			{
				frameCount = 0;
				new GameObject()
				{
					transform =
					{
						position = _localPlayer.position,
						localScale = Vector3.one*0.25f
					}
				}.AddComponent<AutoDestory>();
			}
		}

		/// <summary>
		/// Runs from a 0.5 second timer, so it returns if the host has been cleared in the
		/// meantime.
		/// </summary>
		void OnArrive()
		{
			if (m_host == null)
			{
				return;
			}

			TransferTrigger.isInJump = false;
			TransferTrigger.currentTrigger = null;

			

			_localPlayer.position = destinationPos;
			// Only the yaw Euler angle is kept here; pitch and roll are cleared.
			_localPlayer.rotation = Quaternion.Euler(0, _localPlayer.rotation.eulerAngles.y, 0);
			// The host is treated as a LocalPlayer whose actionCmdController is a
			// PlayerController.
			var pct = (m_host as LocalPlayer).actionCmdController as PlayerController;
			// A stored non-zero continue target replaces the landing point, so walking resumes
			// toward that target instead.
			if (pct.blackboard.ContinueMoveToTarget != Vector3.zero)
			{
				destinationPos = pct.blackboard.ContinueMoveToTarget;
			}
			pct.blackboard.Write_MoveTo(destinationPos);
			pct.blackboard.TerminateLockedPos();
			
			(m_host as LocalPlayer).skin.hideTransform = false;
			// The launch carrier is removed only when the flight was made without the mount.
			if (!transferWithMount)
			{
				(m_host as LocalPlayer).UninstallLaunchCarrier();
			}
			// CheckTransImp reads this flag and switches to Idle on the next check.
			outToIdleState = true;
			TransferTriggerMaskPanel.Close();
			// After a further 0.5 seconds, any pending transfer task runs once and is then
			// cleared.
			TimerUtil.SetTimeOut(0.5f,()=> 
			{ 
				if (m_host == null)
				{
					return;
				}
				if (TransferTrigger.workingTask != null)
				{
					TransferTrigger.workingTask.Execute();
					
				}
				TransferTrigger.workingTask = null;
			});
		}
       
        protected override uint CheckTransImp(float _dt)
		{
            if (outToIdleState)
                return (uint)EntityState.Idle;
            else
                return m_id;
		}

		/// <summary>
		/// Advances the flight phase once per update. The speed changes made here are scaled by
		/// Time.deltaTime.
		/// </summary>
		void UpdateFlyState()
		{
			switch (curState)
			{
				// The first update after entry starts TakeOff; the looping flyup animation plays
				// only when flying without the mount.
				case FlyState.None:
					curState = FlyState.TakeOff;

					if (!transferWithMount)
					{
						m_host.Play("flyup", WrapMode.Loop, true, 0.2f, 1, 0);
					}
						
					break;
				case FlyState.TakeOff:
					float startToNowDistance = Vector3.Distance(_localPlayer.position, startPos);
					float nowToEndDistance = Vector3.Distance(_localPlayer.position, destinationPos);
					// On the way up both speeds fall until they drop below 5: horizontal by 10 per
					// second and vertical by 20 per second. With deltaTime 0.1 that is 1 and 2 per
					// update.
					if (horizontalSpeed >= 5.0f)
					{
						horizontalSpeed -= Time.deltaTime * 10;
					}
					if (verticalSpeed >= 5.0f)
					{
						verticalSpeed -= Time.deltaTime * 20;
					}
						
					// The phase changes at the midpoint of the flight. For example, 49.6 units
					// from the start and 50.4 from the end differ by 0.8, which is within 1.
					if (Math.Abs(startToNowDistance - nowToEndDistance) <= 1.0f)
					{
						curState = FlyState.Highest;
						if (!transferWithMount)
						{
							m_host.Play("flyturn", WrapMode.Once, true, 0.2f, 1, 0);
						}
					}
					break;
				case FlyState.Highest:
					flying++;
					highestPointRemainTimer += Time.deltaTime;
					// Holds at the apex for fanGenTouAnimTime seconds. The body skin always
					// switches to flydown, but the host plays flydown only when flying without the
					// mount.
					if (highestPointRemainTimer >= this.fanGenTouAnimTime)
					{
						curState = FlyState.FallOff;
						(m_host.skin as PlayerSkin).Play(SkinComponentsType.Body, "flydown", WrapMode.Loop, true);
						if (!transferWithMount)
						{
							m_host.Play("flydown", WrapMode.Loop, true, 0.2f, 1, 0);
						}
							
					}
						
					break;
				
				case FlyState.FallOff:
					// On the way down the speeds climb back until they pass the original speed
					// stored in rememberSpeed.
					if (horizontalSpeed <= rememberSpeed)
					{
						horizontalSpeed += Time.deltaTime * 10;
					}
					if (verticalSpeed <= rememberSpeed)
					{
						verticalSpeed += Time.deltaTime*20;
					}
					
					float nowToDes = Vector3.Distance(_localPlayer.position, destinationPos);

					// Arrival is declared 15 units out. isArrive stops further updates, and
					// curState and flying are reset for the next flight.
					if (nowToDes <= 15f)
					{
						curState = FlyState.None;
						flying = 0;
						isArrive = true;

						EventSound.play("other_trigger_flydown");
						
						// The root's localPosition is passed through as arrObj[0] to place the
						// effect. A loaded effect replaces and unloads any earlier one, and the
						// player's transform is hidden once the effect is in place.
						Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/other/vfx_26_97", false, delegate(VFXffect vfx_halo, object[] arrObj)
						{
							if (vfx_halo == null)
								return;
							if (arrObj == null)
							{
								Singleton<VFXManager>.Instance.Unload(vfx_halo);
								return;
							}
							if (effect != null)
							{
								Singleton<VFXManager>.Instance.Unload(effect);
								effect = null;
							}
							effect = vfx_halo;
							
							vfx_halo.transform.localPosition = (Vector3)arrObj[0];
							vfx_halo.transform.localScale = Vector3.one;
							(m_host as LocalPlayer).skin.hideTransform = true;
						}, _localPlayer.localPosition);

                       
                        TimerUtil.SetTimeOut(0.5f,()=> 
						{ 
							OnArrive();

						});
					}
					// Both speeds are forced to 5 when the player is within 3 units in the same
					// update.
					if (nowToDes <= 3f)
					{
						horizontalSpeed
						= verticalSpeed = 5.0f;
					}
					break;
			}
		}
	}
}
