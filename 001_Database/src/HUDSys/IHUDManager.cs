/*
 * Contract for the HUD manager: it builds named HUD schemes, attaches and detaches head-top HUDs
 * for entities, characters and plants, and shows combat numbers, buff effects, speech bubbles,
 * dialogue text and titles on them. A list of eHUDDataType values marks which kinds are hidden,
 * and HUDSceneCamera is the reference point for height adaptation.
 */
using UnityEngine;
using PelroTo;
using System.Collections.Generic;
using PelnoTra;

namespace HUDSys
{
    /// <summary>
    /// HUD风格配置总开关<para></para>
    /// 配置说明：<para></para>
    /// *主角头顶HUD的组成部分<para></para>
    /// *设置主角头顶HUD的风格
    /// </summary>
    public interface IHUDManager
    {
        /// <summary>
        /// 生成HUD风格<para></para>
        /// 当前已经有了名字中心1 ，阵营中心1，形象中心2+个，直接调用接口生产HUD即可
        /// </summary>
        HUDScheme CreateHUDScheme(string name);

        /// <summary>
        /// Each add and remove overload reports its outcome as a bool; entities, characters and
        /// plants go through separate overloads.
        /// </summary>
        bool AddHUD(Entity entity);
        bool AddHUD(Character character);
        bool AddHUD(PlantTrans plant);

        bool RemoveHUD(Entity entity);
        /// <summary>
        /// Removal by numeric code lets a caller drop a HUD when only the code is at hand, not the
        /// object.
        /// </summary>
        bool RemoveHUD(ulong entityCode);
        bool RemoveHUD(Character character);
        bool RemoveHUD(PlantTrans plant);

        /// <summary>
        /// Refresh can likewise be asked for by object or by code.
        /// </summary>
        bool RefrashHUD(Character character);
        bool RefrashHUD(ulong code);
        void HideHUD(Character character, bool isHide);

        /// <summary>
        /// damageBack and index are optional; callers that omit them pass 0 and -1.
        /// </summary>
        void CombatMsg(Entity user, Entity target, List<uint> attackResult, List<int> damageHp, int damageBack = 0, int index = -1);

        /// <summary>
        /// Buff效果播放
        /// </summary>
        void BuffStateMsg(BuffEffectType buffType, Character target);

    

        /// <summary>
        /// 设置说话气泡
        /// </summary>
        /// <param name="character">说话者</param>
        /// <param name="plizID">说话气泡类型</param>
        void SetPliz(Character character, int plizID, float time = 3f);

        /// <summary>
        /// 设置说话文字
        /// </summary>
        /// <param name="character">说话者</param>
        /// <param name="context">文字内容</param>
        void SetDialogueBox(Character character, string context, float time = 3f);
        /// <summary>
        /// Plants get a dialogue box overload but no bubble or title overloads.
        /// </summary>
        void SetDialogueBox(PlantTrans plant, string context, float time = 3f);

        /// <summary>
        /// 设置称号
        /// </summary>
        void SetTitle(Character character, string title, Color styleColor, string styleSprite);

        /// <summary>
        /// Takes the same bool switch as IHUDUIModule.ShutDown.
        /// </summary>
        void ShutDown(bool value);

        void TriggerRefrashHUDType();

        /// <summary>
        /// HUD高度自适应基准点
        /// </summary>
        Camera HUDSceneCamera { get; set; }

        /// <summary>
        /// 添加HUD隐藏类型列表
        /// </summary>
        void AddHideType(params eHUDDataType[] hudTypes);

        /// <summary>
        /// 取消HUD隐藏类型列表
        /// </summary>
        void CancelHideType(params eHUDDataType[] hudTypes);

        /// <summary>
        /// 清空HUD隐藏类型列表
        /// </summary>
        void ClearHideTypeList();
    }
}
