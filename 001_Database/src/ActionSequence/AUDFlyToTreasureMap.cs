/*
 * Requests a transfer to one map and then waits until the player is there. OnBegin subscribes
 * OnEnterMap to the scene's ChangeMap signal and sends a U2GS_DigTransferMap for waypoint
 * "StartPoint1". OnRefrash returns true once the active scene has that map id or a ChangeMap
 * reported it. OnEnd removes the subscription.
 */
namespace ActionSequence
{
    using Database;
    using Game;
    using PelnoTra;
    using Network;
    using Network.Messages;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class AUDFlyToTreasureMap : ActionUnit
    {
        private bool mIsChange;
        private NetMessageReg mMsgReger;
        private uint mMapID;

        public AUDFlyToTreasureMap(uint mapId)
        {
            this.mMapID = mapId;
        }

        private void OnEnterMap(Cfgmapsetting mapInfo)
        {
            // Any later ChangeMap to another map sets this back to false.
            this.mIsChange = mapInfo.id == this.mMapID;
        }

        public override bool OnBegin()
        {
            Sig.scene.slot_ChangeMap += new SigDef.ChangeMap(this.OnEnterMap);
            U2GS_DigTransferMap msg = new U2GS_DigTransferMap();
            msg.m_mapId = this.mMapID;
            msg.m_waypointName = "StartPoint1";
            Networker.Instance.SendMessage(msg);
            // The result depends only on the map having a Cfgmapsetting entry; the request has
            // been sent in both cases.
            return (Cfgmapsetting.Get((int) this.mMapID) != null);
        }

        public override bool OnEnd()
        {
            Sig.scene.slot_ChangeMap -= new SigDef.ChangeMap(this.OnEnterMap);
            return base.OnEnd();
        }

        public override bool OnRefrash()
        {
            Scene curScene = WorldState.activeScene;
            if ((curScene != null) && (curScene.mapId == (int) this.mMapID))
            {
                return true;
            }
            return this.mIsChange;
        }
    }
}
