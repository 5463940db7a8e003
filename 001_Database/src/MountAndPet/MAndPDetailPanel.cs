/*
 * Shows one mount or pet record in a panel. Open reuses the panel if the UI manager already has
 * one of this type, or else opens it from its resource path, and then fills its labels from the
 * given node. SetText looks labels up under m_offset, and only OnUIResLoaded sets that field, so
 * the resources must be loaded before SetInfo runs. The close button hands the panel back to the
 * UI manager.
 */
using Common;
using UnityEngine;

namespace MountAndPet
{
    /// <summary>
    /// The details of a mount or pet: its name, description, how it is got, speed, level, star,
    /// rebirths and battle value.
    /// </summary>
    public class MAndPDetailPanel : UIScene
    {
        private Transform m_offset;

        public static MAndPDetailPanel Open(MAPNode info)
        {
            MAndPDetailPanel panel = UIManager.Instance.FindUISceneByType<MAndPDetailPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<MAndPDetailPanel>("UI/Panel/MountAndPet/MAndPDetailPanel", true, true);
            }
            // When neither the lookup nor the open call gives a panel, no info is set and the
            // caller gets null.
            if (panel != null)
            {
                panel.SetInfo(info);
            }
            return panel;
        }

        protected override void OnUIResLoaded()
        {
            m_offset = rootTransform.Find("Anchor/Offset");
            UIEventListener.Get(m_offset.Find("CloseBtn").gameObject).onClick = OnClickClose;
        }

        private void SetInfo(MAPNode info)
        {
            // A null node changes no label, so a reused panel keeps showing the record it showed
            // last.
            if (info == null)
            {
                return;
            }
            SetText("Name", info.Name);
            SetText("Descrip", info.Descrip);
            SetText("GetDes", info.GetDes);
            SetText("Speed", info.Speed.ToString());
            SetText("Level", info.level.ToString());
            SetText("Star", info.Star.ToString());
            SetText("ReBorn", info.reBorn.ToString());
            SetText("BattleValue", info.BattleValue.ToString());
        }

        private void SetText(string path, string text)
        {
            // The path is a child name under Anchor/Offset. If the prefab has no child of that
            // name, Find returns null and this line throws.
            m_offset.Find(path).GetComponent<UILabel>().text = text;
        }

        private void OnClickClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }
    }
}
