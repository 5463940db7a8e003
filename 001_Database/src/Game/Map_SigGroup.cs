/*
 * Publishes two map signals, player movement to waypoint info and guild map grabbing, through
 * delegate fields that begin as SigDef placeholders. Subscribers attach through the slot_ events,
 * emitters fetch and call the emit_ getters, and Clear returns both fields to their placeholders.
 */
namespace Game {   
    //SigGourd
    public class Map_SigGroup {
        //触发
        public SigDef.PlayerMoveToWayPointInfo emit_PlayerMoveToWayPointInfo { get { return _onPlayerMoveToWayPointInfo; } }
		public SigDef.GuildGrabMap emit_GuildGrabMap { get { return _onGuildGrabMap; } }

		//监听
		public event SigDef.PlayerMoveToWayPointInfo slot_PlayerMoveToWayPointInfo {
			add {
				// True only while nothing but the placeholder is stored.
				if (_onPlayerMoveToWayPointInfo == SigDef.dummy_handle_PlayerMoveToWayPointInfo) {
					_onPlayerMoveToWayPointInfo = value;
				}
				else {
					_onPlayerMoveToWayPointInfo += value;
				}
			}
			remove {
				_onPlayerMoveToWayPointInfo -= value;
				// An emptied chain becomes null after -=; restoring the placeholder keeps emit_
				// callers from receiving null.
				if (_onPlayerMoveToWayPointInfo == null) {
					_onPlayerMoveToWayPointInfo = SigDef.dummy_handle_PlayerMoveToWayPointInfo;
				}
			}
		}
		public event SigDef.GuildGrabMap slot_GuildGrabMap {
			add {
				if (_onGuildGrabMap == SigDef.dummy_handle_GuildGrabMap) {
					_onGuildGrabMap = value;
				}
				else {
					_onGuildGrabMap += value;
				}
			}
			remove {
				_onGuildGrabMap -= value;
				if (_onGuildGrabMap == null) {
					_onGuildGrabMap = SigDef.dummy_handle_GuildGrabMap;
				}
			}
		}

		//数据
		private SigDef.PlayerMoveToWayPointInfo _onPlayerMoveToWayPointInfo = new SigDef.PlayerMoveToWayPointInfo(SigDef.dummy_handle_PlayerMoveToWayPointInfo);
		private SigDef.GuildGrabMap _onGuildGrabMap = new SigDef.GuildGrabMap(SigDef.dummy_handle_GuildGrabMap);

		/// <summary>
		/// Discards both chains, however many handlers each holds.
		/// </summary>
		public void Clear() {
            _onPlayerMoveToWayPointInfo = new SigDef.PlayerMoveToWayPointInfo(SigDef.dummy_handle_PlayerMoveToWayPointInfo);
			_onGuildGrabMap = new SigDef.GuildGrabMap(SigDef.dummy_handle_GuildGrabMap);
		}
    }
}
