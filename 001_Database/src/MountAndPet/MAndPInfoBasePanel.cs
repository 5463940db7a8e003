using UnityEngine;
using System.Collections.Generic;
using Common;
using Database;

namespace MountAndPet
{
    /// <summary>
    /// The detail part shared by the pet info and list panels: an attribute page and a skill page
    /// under Content, switched by the Attribute and Skill options, both showing the selected pet.
    /// Also answers for every pet screen when a skill slot opens and sets a shown model's
    /// materials back to the normal ones.
    /// </summary>
    public class MAndPInfoBasePanel : MonoBehaviour
    {
        public MAndPAttributePanel m_attributePanel = null;
        public MAndPSkillPanel m_skillPanel = null;

        void Awake()
        {
            m_attributePanel = UnityUtils.RequireComponent<MAndPAttributePanel>(transform.Find("Content/Attribute").gameObject);
            m_skillPanel = UnityUtils.RequireComponent<MAndPSkillPanel>(transform.Find("Content/Skill").gameObject);
            UIEventListener.Get(transform.Find("Option/Attribute").gameObject).onClick += ClickAttribute;
            UIEventListener.Get(transform.Find("Option/Skill").gameObject).onClick += ClickSkill;
            ShowPage(true);
        }

        /// <summary>
        /// Shows the pet on both pages; fromList tells the list panel from the info panel.
        /// </summary>
        public void UpdataUI(MAPNode info, bool fromList)
        {
            if (info == null)
            {
                return;
            }
            m_attributePanel.OnUpdatePet(info);
            m_skillPanel.OnUpdatePet(info);
        }

        void ClickAttribute(GameObject go)
        {
            ShowPage(true);
        }

        void ClickSkill(GameObject go)
        {
            ShowPage(false);
        }

        void ShowPage(bool attribute)
        {
            m_attributePanel.gameObject.SetActive(attribute);
            m_skillPanel.gameObject.SetActive(!attribute);
        }

        /// <summary>
        /// The star level at which the pet's skill slot skillIndex opens, from the pet table's
        /// SkillOpen pairs; false when the pet or the slot has none.
        /// </summary>
        public static bool GetPetSkillReleaseLevel(int petId, int skillIndex, ref int level)
        {
            Cfgpet cfg = Cfgpet.Get(petId);
            if (cfg == null || cfg.SkillOpenDict == null)
            {
                return false;
            }
            return cfg.SkillOpenDict.TryGetValue(skillIndex, out level);
        }

        /// <summary>
        /// Swaps each main renderer's material under model for the normal variant with the same
        /// main texture, as the pet entity does; renderers without a material or texture keep theirs.
        /// </summary>
        public static void ResetMaterials(Transform model)
        {
            if (model == null)
            {
                return;
            }
            List<Renderer> mainRenderers = PelnoTra.RoleLoader.GetMainRenderers(model);
            if (mainRenderers == null)
            {
                return;
            }
            for (int i = 0; i < mainRenderers.Count; i++)
            {
                Renderer renderer = mainRenderers[i];
                if (renderer == null || renderer.material == null || renderer.material.mainTexture == null)
                {
                    continue;
                }
                Material originMat = renderer.material;
                string suffix = PelnoTra.RoleLoader.GetSuffixByOriginMaterial(originMat);
                renderer.material = PelnoTra.RoleLoader.LoadMaterial_Normal(originMat.mainTexture, suffix);
            }
        }
    }
}
