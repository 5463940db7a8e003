/*
 * Builds the awake section of the player panel. ComponentStart passes the awake list on only when
 * the section is active and the list exists. The helper methods merge configured card attributes
 * into one property list keyed by id and calc type, then sort it by sortId. Each entry is written
 * into a hidden "Clone" template, which is then copied under a grid, one row every 40 units down.
 * Skill icons are cloned 80 units apart to the left, and each opens a skill detail panel on click.
 * Each template is switched on while copying so the clones start active, then switched off so the
 * template itself stays hidden.
 */
using System.Collections.Generic;
using System;
using Database;
using UnityEngine;
using Locale;

public class RPAwake : UIScene {
	
	public void ComponentStart(bool isActive, List<Network.Messages.LookWakeInfo> awakeInfos, int career)
	{
		// Nothing happens when the section is inactive or the list is null.
		if (isActive && awakeInfos != null){
			
			//--1.初始化卡片
			InitAwakeCards(awakeInfos, career);
			
		}
	}
	
	private void InitAwakeCards(List<Network.Messages.LookWakeInfo> awakeInfos, int career){
	}
	
	/// <summary>
	/// 获取当前属性地列表
	/// </summary>
	/// <param name="props"></param>
	/// <param name="cardInfo"></param>
	private void AddPropsDefine(List<CurPropsDefine> props, Cfgtransform cardInfo){
		// A null attribute array leaves props unchanged.
		if (cardInfo.AddAttribute != null)
		{
			for (int i = 0; i < cardInfo.AddAttribute.Length; i++)
			{
				bool isExist = false;
				for (int index = 0; index < props.Count; index++)
				{
					// An entry is merged only when both id and calcType match. For example, if
					// props holds (id 5, percent, 10) and the card adds (5, percent, 3), the entry
					// becomes 13, but (5, flat, 3) needs a new entry.
					if (cardInfo.AddAttribute[i].id == props[index].key && cardInfo.AddAttribute[i].calcType == props[index].calcType)
					{
						props[index].value += cardInfo.AddAttribute[i].value;
						isExist = true;
						break;
					}
				}

				if (!isExist)
				{
					CfgbattlePropInfo battlePropInfo = CfgbattlePropInfo.Get(cardInfo.AddAttribute[i].id);
					// An attribute whose id has no battle-prop config is dropped rather than
					// added.
					if (battlePropInfo != null)
					{
						// Display format, sort order and description come from the battle-prop
						// config; key, value and calc type come from the card.
						props.Add(new CurPropsDefine(battlePropInfo.desc, battlePropInfo.display, battlePropInfo.sequence, cardInfo.AddAttribute[i].id, cardInfo.AddAttribute[i].value, cardInfo.AddAttribute[i].calcType));
					}
				}
			}
		}
	}
	
	//初始化卡片的属性
	private void InitCardProp(List<CurPropsDefine> props){
		
		GameObject objGrid = rootTransform.FindChild ("Property/List").gameObject;
		GameObject obj = objGrid.transform.FindChild ("Clone").gameObject;
		UILabel label = obj.transform.FindChild("Label").GetComponent<UILabel>();
		UILabel value = obj.transform.FindChild("Value").GetComponent<UILabel>();
		
		// Sorts by ascending sortId. List.Sort is not stable, so entries with equal sortId may
		// swap places.
		props.Sort(delegate(CurPropsDefine _a, CurPropsDefine _b) { if (_a.sortId - _b.sortId > 0){return 1;} if (_a.sortId - _b.sortId < 0){return -1;} return 0; });
		
		obj.SetActive(true);
		// The labels are set on the template before each AddChild, so every clone copies the text
		// current at that moment.
		for (int index = 0; index < props.Count; index++)
		{
			label.text = props[index].desc;
			value.text = UIData.GetAttributrInfo(props[index].disPlay, props[index].value, props[index].calcType);
			// Rows stack downward: index 0 sits at y 0 and index 2 at y -80.
			NGUITools.AddChild(objGrid, obj).transform.localPosition = new Vector3(0, -40 * index,0);
		}
		obj.SetActive(false);
		
	}
	
	/// <summary>
	/// Adds display format, sort order and description to the key, value and calcType that
	/// PropsDefine holds.
	/// </summary>
	private class CurPropsDefine : PropsDefine {
		public int disPlay;
		public int sortId;
		public string desc = string.Empty;
		public CurPropsDefine(string desc, int disPlay, int sortId, int key, float value, bool calcType) {
			this.desc = desc;
			this.disPlay = disPlay;
			this.sortId = sortId;
			
			this.key = key;
			this.value = value;
			this.calcType = calcType;
		}
	}

    //初始化觉醒的所有信息
 	private void InitAwakeAllInfo(Cfgtransformspell transformInfo, int career){

 		//属性计算
		List<CurPropsDefine> curProps = new List<CurPropsDefine>();
		
		GameObject objGrid = rootTransform.FindChild("AwakeInfo/PropList").gameObject;

		GameObject cloneObj = objGrid.transform.FindChild("Clone").gameObject;

		UILabel tName = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();
		UILabel tValue = cloneObj.transform.FindChild("Value").GetComponent<UILabel>();

		cloneObj.SetActive(true);

		curProps.Sort(delegate(CurPropsDefine _a, CurPropsDefine _b) { return _a.sortId - _b.sortId; });

		cloneObj.SetActive(false);

		// Puts the scroll view back at its start after the grid contents change.
		objGrid.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// index is passed by ref so that successive calls stack into one column. Zero values, and ids
	/// with no config, add no row and do not move index. For example, values 0, 5 and 7 give rows
	/// at y 0 and y -40, and index ends at 2.
	/// </summary>
	private void InitAwakeBaseInfo(int batId, UILabel nameLab, UILabel valueLab, float value, bool calcType, GameObject parent, GameObject cloneObj, ref int index){
		//自大于0， 不为0
		if (value == 0f){
			return;
		}
		
		CfgbattlePropInfo cfgbattlePropInfo = CfgbattlePropInfo.Get(batId);
		
		if (cfgbattlePropInfo != null){
			nameLab.text = cfgbattlePropInfo.desc;
			valueLab.text = UIData.GetAttributrInfo(cfgbattlePropInfo.display, value, calcType);
			NGUITools.AddChild(parent,cloneObj).transform.localPosition = new Vector3(0, -40 * index,0);
			index++;
		}
	}
	
	private void InitAwakeSkill(List<int> skillIds){
			
		GameObject objGrid = rootTransform.FindChild ("AwakeInfo/Skill").gameObject;
		
		GameObject obj = objGrid.transform.FindChild ("Clone").gameObject;
		UISprite texture = obj.GetComponent<UISprite>();
		
		obj.SetActive(true);
		int tIndex = 0;
		// Orders the icons by ascending skill id.
		skillIds.Sort(delegate(int a, int b) {return a - b;});
		for (int index = 0; index < skillIds.Count; index++)
		{
			Cfgskill skillInfo = Cfgskill.Get(skillIds[index]);
			if (skillInfo != null)
			{
				// Sets the icon on the template before cloning, so each clone keeps its own
				// skill's icon.
				UIResourPath.SetAllIcon(ResourceType.Skill, texture, skillInfo.SkillIcon.ToString());

				//--设置转身技能触发的位置
				GameObject go = NGUITools.AddChild(objGrid, obj);
				// tIndex counts only skills found in config, so a missing id leaves no gap; the
				// third shown icon sits at x -160.
				go.transform.localPosition = new Vector3(-80 * tIndex,0,0);

				UIEventListener listener = UIEventListener.Get(go);
				// The id is stored on each clone's listener and read back from the clicked object.
				// go is declared inside the loop, so each handler anchors the detail panel to its
				// own icon.
				listener.parameter = skillIds[index];
				listener.onClick = delegate(GameObject _go) {
					UIEventListener clicked = _go.GetComponent<UIEventListener>();
					if (clicked != null)
					{
						SkillDetailPanel.Open((int)clicked.parameter, TextManager.GetText_S(TextDef.common_owned), go, 0);
					}
				};
				tIndex++;
			}
		}
		obj.SetActive(false);
	}
}
