using Database;
using Network;
using Network.Messages;
using PelnoTra;

namespace TaskSys
{
    /// <summary>
    /// Travels to a map: target_conf[0] is the map. Asks the server to transfer the player to its
    /// start point, then waits for completion.
    /// </summary>
    internal class TransferTaskExecuter : TaskExecuter
    {
        public TransferTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.Transfer, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if (mCfg.target_conf == null || mCfg.target_conf.Length < 1 || !LegalityCheckPure())
            {
                return;
            }
            int mapId = mCfg.target_conf[0];
            mRootActuator.NextActuator = new Actuator(() =>
            {
                if (WorldState.activeScene == null || WorldState.activeScene.mapId != mapId)
                {
                    U2GS_TransferMap msg = new U2GS_TransferMap();
                    msg.m_mapId = (uint)mapId;
                    msg.m_waypointName = "StartPoint1";
                    Networker.Instance.SendMessage(msg);
                }
                return true;
            });
            AddAction_TaskOver();
        }
    }
}
