/*
 * Internal closet contract over fashion configs: all fashions grouped by eFashionType, all
 * collection sets with their member fashions, and owned fashions each mapped to a uint. Callers
 * select a type, buy with a uint time, dress or undress through eFashionOperate, and subscribe to
 * type-change, level-up and operation-result events. HavedThis is overloaded for a single fashion
 * and for a collection, and both FashionActivate overloads default isRedPoint to true.
 */
using Database;
using System.Collections.Generic;
namespace Closet.Model
{
	internal interface IClosetInternal
	{
		Dictionary<eFashionType, List<Cfgfashion>> AllFasionData
		{
			get;
		}
		Dictionary<Cfgfashion, uint> MyFasionData
		{
			get;
		}
		Dictionary<CfgfashionCollection, List<Cfgfashion>> AllFasionSetData
		{
			get;
		}
		eFashionType CurSelectType
		{
			get;
		}
		event SelectFashionTypeChange SelectFashionTypeChangeEvent;
		event ClosetLevelUp CloseLevelUpEvent;
		event FashionOperateResult FashionOperateResultEvent;
		void SelectFashionType(eFashionType type);
		void BuyFashion(Cfgfashion cfg, uint time);
		void OperateFashion(Cfgfashion cfg, eFashionOperate operate);
		void LevelUp();
		bool Operate(eFashionOperate operate, Cfgfashion fashion);
		bool HavedThis(Cfgfashion cfg);
		bool HavedThis(CfgfashionCollection cfg);
		string GetTime(Cfgfashion cfg);
		bool FashionActivate(Cfgfashion cfg, bool isRedPoint = true);
		bool FashionActivate(eFashionType fashionType, bool isRedPoint = true);
		void SaveStartState();
		Cfgfashion GetStartFashion(eFashionType fashionType);
		void AddCheckedList(Cfgfashion cfg);
	}
}
