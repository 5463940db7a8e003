/*
 * A skill state that adds only a constructor passing the skill on and a duration field.
 */
using UnityEngine;
using static PelroTo.SlotTool;
using PelroTo;
using PelroTo.VFX;
using UnityEngine.PlayerLoop;
using UnityEngine.Networking;


namespace PelnoTra
{
    public class TransformModel : SkillState
    {
        public TransformModel(Skill skill) : base(skill)
        {
        }
        float m_duration;
    }
}
