using System.Collections.Generic;
using Network.Messages;

namespace MountAndPet
{
    /// <summary>
    /// One mount or pet of the pet list: what the pet table says about it and, once owned, what
    /// the server tells (star, rebirth, status, skills, trained properties).
    /// </summary>
    public class MAPNode
    {
        #region 表数据
        public ushort ID = 0;
        public string Name = string.Empty;
        public int Icon = 0;
        public int UIModelPath = 0;
        public float UIModelScale = 1f;
        public byte Quality = 0;
        public string Descrip = string.Empty;
        public string GetDes = string.Empty;
        public int Speed = 0;
        public float StrongRate = 0f;
        public float ConvertRate = 0f;
        /// <summary>
        /// A pet for a limited time: owned only while Time is set.
        /// </summary>
        public bool IsSpecial = false;
        #endregion

        #region 服务器数据
        /// <summary>
        /// Owned.
        /// </summary>
        public bool IsLight = false;
        /// <summary>
        /// Got since the list was last seen.
        /// </summary>
        public bool isNewGetPet = false;
        /// <summary>
        /// Place in the pet list as the panels show it (MAndPManager.ResetPetIndex).
        /// </summary>
        public int Index = 0;
        public byte Star = 0;
        public byte reBorn = 0;
        public TState Status = TState.Rest;
        /// <summary>
        /// Server time the limited pet ends.
        /// </summary>
        public ulong Time = 0;
        public int BattleValue = 0;
        public uint level = 0;
        public uint exp = 0;
        public uint updatePropCount = 0;
        public List<PetSkillBaseInfo> SkillList;
        public List<ushort> LockPetSkill = new List<ushort>();
        /// <summary>
        /// Skill id to the time (ms) its cooldown started.
        /// </summary>
        public Dictionary<uint, double> skillCD;
        public List<UpPropsNode> UpPropsList = new List<UpPropsNode>();
        /// <summary>
        /// Trained values offered but not saved yet; null when none.
        /// </summary>
        public List<AddProp> UpTempList;
        public List<PropsDefine> AttributeList = new List<PropsDefine>();
        #endregion

        /// <summary>
        /// Takes the trained values the server sent onto the trainable properties.
        /// </summary>
        public void SetUpProps(List<AddProp> props)
        {
            if (props == null)
            {
                return;
            }
            for (int i = 0; i < props.Count; i++)
            {
                for (int j = 0; j < UpPropsList.Count; j++)
                {
                    if (UpPropsList[j].Key == props[i].m_prop)
                    {
                        UpPropsList[j].Value = props[i].m_value;
                        break;
                    }
                }
            }
        }
    }
}
