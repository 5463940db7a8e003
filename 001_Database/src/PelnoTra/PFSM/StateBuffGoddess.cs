using UnityEngine;

namespace PelnoTra.PFSM
{
    /// <summary>
    /// 女神祝福状态：while it lasts the role goes to where the goddess appears.
    /// </summary>
    public class StateBuffGoddess : StateBase
    {
        public StateBuffGoddess(uint id)
            : base(id)
        {
        }

        public void GoToGoddessCreateWorldPos(Vector3 pos)
        {
            if (Host != null)
                Host.Action_MoveTo(pos, null);
        }
    }
}
