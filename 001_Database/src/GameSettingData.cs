/*
 * Holds the client's game settings in two stores and applies them to sound, rendering, the screen
 * and the UI. Local settings are keyed by GameSettingLocalSave and cached in a static dictionary.
 * On first use each value is read from PlayerPrefs under the enum member's name, and
 * ImplementLocalDataFunc pushes it into the game. Server settings live in gameSettingData, either
 * as plain 32-bit values under their own key or as single bits packed 32 to a key; they arrive
 * through InitServerSavedGameSettingData, ImplementServerDatas and ImplementServerData, which
 * update UI switches, raise emit_RecvSettingInfoEX, and send changes back as Any_UpdateVariant or
 * Any_UpdateBitVariant messages. A one-time device rating picks a quality level, a screen size and
 * three camera cull profiles, and OnUpdate swaps profiles by measured frame rate until quitting to
 * login clears both stores.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Common.CommonHelper;
using Common;
using Game;
using static GameLauncher;
using PlatformHelper;
using Database;
using PelnoTra;
using Network;
using Network.Messages;
using UnityEngine;
using LayerUtils = PelroTo.LayerUtils;

//所有游戏设置（各个界面上的开关）
public class GameSettingData : Singleton<GameSettingData>
{
    //gameSetting的储存方式分两种，本地储存（ms_gameSettingLocalSave）和服务器储存;
    //对应一下两种枚举: GameSettingType(Server), GameSettingLocalSave(Local)

    public GameSettingData()
    {
        // Field initializers run before this body, so Setting_Switch_BitSize is already 32 here.
        // 1673600 / 32 gives 52300, the first server key that holds packed bits rather than a
        // plain value.
        ms_serverDataDistinctNum = (int)GameSettingType.GlobalBitVarReadOnly_StartBit / (int)Setting_Switch_BitSize;
        // On quitting to login, DestroyMe drops the cached local settings, the revive data and
        // every server value held by the singleton.
        Sig.scene.slot_QuitToLogin += DestroyMe;
        // Re-applies the saved skill effect LOD each time a scene is entered, so every newly
        // loaded scene gets the level chosen in settings.
        Sig.scene.slot_EnterScene += SetEffectLODSetting_Skill_SceneLoad;
    }

    #region class LayerCullDistancesInfo

    /// <summary>
    /// Camera cull distances per layer for one device rating, plus a cap on the skill effect LOD
    /// that ApplyToSetting enforces on the saved setting.
    /// </summary>
    private class LayerCullDistancesInfo
    {
        /// <summary>
        /// Distance given to every layer that SetLayerCullDistance does not set explicitly.
        /// </summary>
        private const float msr_defaultDistance = 100f;

        /// <summary>
        /// One distance per Unity layer; the index is the layer number, 0 to 31.
        /// </summary>
        private float[] m_allLayers;
        /// <summary>
        /// Highest skill effect LOD this profile allows. It starts at msr_maxLODSkillLevel (3), and
        /// SetLODInfo can only keep it there or lower it.
        /// </summary>
        private int m_maxLODSkillLevelNum = msr_maxLODSkillLevel;

        public LayerCullDistancesInfo()
        {
            if (m_allLayers == null)
            {
                // Unity cameras take exactly 32 layer cull distances, one per layer, so the array
                // size is fixed at 32.
                m_allLayers = new float[32];
            }
            for (int i = 0; i < m_allLayers.Length; ++i)
            {
                m_allLayers[i] = msr_defaultDistance;
            }
        }

        /// <summary>
        /// Each pair is (layer index, distance). Pairs whose layer lies outside 0..31 are skipped,
        /// a layer that appears twice takes the later pair, and a null argument changes nothing.
        /// </summary>
        public void SetLayerCullDistance(params KeyValuePair<int, float>[] datas)
        {
            if (datas != null)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    int val = datas[i].Key;
                    if (val >= 0 && val < m_allLayers.Length)
                    {
                        m_allLayers[val] = datas[i].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Stores min(LodMax, 3) as the skill LOD cap; for example SetLODInfo(0, 5) gives 3 and
        /// SetLODInfo(0, 2) gives 2.
        /// </summary>
        public void SetLODInfo(int showMax, int LodMax)
        {
            m_maxLODSkillLevelNum = Math.Min(LodMax, msr_maxLODSkillLevel);
        }

        public void ApplyToCamera(Camera cam)
        {
            if (cam != null)
            {
                // The camera receives its own copy of the 32 distances, so later edits to
                // m_allLayers do not reach it until ApplyToCamera runs again.
                float[] destinationArray = new float[m_allLayers.Length];
                Array.Copy(m_allLayers, destinationArray, m_allLayers.Length);
                cam.layerCullDistances = destinationArray;
            }
        }

        public void ApplyToSetting()
        {
            // Lowers the saved skill LOD to this profile's cap only when the saved one is higher.
            // A saved 3 with a cap of 2 is saved to disk as 2 and applied, while a saved 1 is left
            // alone.
            int localLod_skill = Singleton<GameSettingData>.Instance.GetEffectLODSetting_Skill();
            if (m_maxLODSkillLevelNum < localLod_skill)
            {
                Singleton<GameSettingData>.Instance.SaveEffectLODSetting_Skill(m_maxLODSkillLevelNum);
            }
        }

    }

    #endregion

    #region struct
    //一些参数

    private const int ms_commonZero = 0;
    /// <summary>
    /// Value that means on for switches, since GetBoolValue tests equality with it, and the
    /// fallback for any local key that has no entry in ms_defaultLocalSetting.
    /// </summary>
    private const int ms_commonDefault = 1;

    public const int autoHealHPDefault = 60;

    /// <summary>
    /// Allowed ranges for the LOD, model replacement and effect count settings; the skill maximum
    /// of 3 also caps every LayerCullDistancesInfo.
    /// </summary>
    public const int msr_minLODSceneLevel = 1;
    public const int msr_maxLODSceneLevel = 4;
    public const int msr_minLODSkillLevel = 1;
    public const int msr_maxLODSkillLevel = 3;
    public const int msr_minReplaceLevel = 1;
    public const int msr_maxReplaceLevel = 3;
    public const int msr_minMaximumEffect = 10;
    public const int msr_maxMaximumEffect = 100;
    /// <summary>
    /// Default music and sound volume on the 0 to 100 scale that SaveMusicVol and SaveSoundVol
    /// divide by 100.
    /// </summary>
    public const int msr_defuatMusicSoundVol = 60;


    /// <summary>
    /// Set to 52300 by the constructor, the first packed-bit key. Keys below it hold plain values,
    /// keys from it up hold 32 flags each.
    /// </summary>
    public static int ms_serverDataDistinctNum;//服务器数据和本地数据有区分

    //默认本地设置

    public const int msr_defaultLOD_levelSetting = 1;

    /// <summary>
    /// Defaults used when PlayerPrefs has no value for a local key. A key missing here defaults to
    /// 1, so an unlisted switch starts out on.
    /// </summary>
    private static Dictionary<GameSettingLocalSave, int> ms_defaultLocalSetting = new Dictionary<GameSettingLocalSave, int>
    {
        {GameSettingLocalSave.Player_FilmQuality, ms_commonZero},
        {GameSettingLocalSave.GameSetting_EffectLOD_Scene, msr_defaultLOD_levelSetting},
        {GameSettingLocalSave.GameSetting_EffectLOD_Skill, msr_defaultLOD_levelSetting},
        {GameSettingLocalSave.GameSetting_OtherEffectMaximum, msr_maxMaximumEffect},
        {GameSettingLocalSave.GameSetting_rpModelReplace, msr_defaultLOD_levelSetting},
        {GameSettingLocalSave.GameSetting_ScreenResolution, (int)MobileDetailSettingLevelPermits.High},
        {GameSettingLocalSave.Player_Music_vol, msr_defuatMusicSoundVol},
        {GameSettingLocalSave.Player_Sound_vol, msr_defuatMusicSoundVol}
    };

    //默认服务器设置
    private static Dictionary<GameSettingType,uint> ms_defaultServerSetting = new Dictionary<GameSettingType,uint>()
    {
        {GameSettingType.GlobalBitVarReadOnly_MallRecharge, 1u},
    };

    //自动运行时设置

    public enum MobileDetailSettingLevelPermits
    {
        // low ===> high
        Low = 1,
        Normal = 2,
        /// <summary>
        /// Low to High run 1 to 3 without gaps; resolutionSets builds one screen size per value,
        /// and SetResolutionWithLevel clamps to this range.
        /// </summary>
        High = 3
    }

    /// <summary>
    /// Per-setting value for each device rating. The skill LOD entry maps each rating to its own
    /// number (Low 1, Normal 2, High 3), and Player_FilmQuality has Low and Normal entries only.
    /// </summary>
    private static Dictionary<GameSettingLocalSave, Dictionary<GameSettingData.MobileDetailSettingLevelPermits, int>> ms_defaultLocalPerformceLevelSetting = new Dictionary<GameSettingLocalSave, Dictionary<GameSettingData.MobileDetailSettingLevelPermits, int>>()
    {
        {GameSettingLocalSave.GameSetting_EffectLOD_Skill, new Dictionary<GameSettingData.MobileDetailSettingLevelPermits, int>()
            {
                {GameSettingData.MobileDetailSettingLevelPermits.Low,(int)GameSettingData.MobileDetailSettingLevelPermits.Low},
                {GameSettingData.MobileDetailSettingLevelPermits.Normal,(int)GameSettingData.MobileDetailSettingLevelPermits.Normal},
                {GameSettingData.MobileDetailSettingLevelPermits.High,(int)GameSettingData.MobileDetailSettingLevelPermits.High}
            }
        },

        {GameSettingLocalSave.Player_FilmQuality, new Dictionary<GameSettingData.MobileDetailSettingLevelPermits, int>()
            {
                {GameSettingData.MobileDetailSettingLevelPermits.Low,ms_commonZero},
                {GameSettingData.MobileDetailSettingLevelPermits.Normal,ms_commonZero}
            }
        }
    };

    /// <summary>
    /// Numbering starts at 1, so SeletePlayer, Day and Night take 2, 3 and 4.
    /// </summary>
    public enum BloomDataType
    {
        Login = 1,
        SeletePlayer,
        Day,
        Night
    }

    /// <summary>
    /// Bloom parameters. The parameterless constructor keeps the field defaults: down sample factor
    /// 4, one blur pass, blur size 1, threshold 0.78 and intensity 0.75.
    /// </summary>
    public class BloomData
    {
        public int m_DownSampleFactor = 4;
        public int m_BlurIterations = 1;
        public float m_BlurSize = 1.0f;
        public float m_Threshhold = 0.78f;
        public float m_Intensity = 0.75f;

        public BloomData() { }
        public BloomData(int DownSampleFactor, int BlurIterations, float BlurSize, float Threshhold, float Intensity)
        {
            m_DownSampleFactor = DownSampleFactor;
            m_BlurIterations = BlurIterations;
            m_BlurSize = BlurSize;
            m_Threshhold = Threshhold;
            m_Intensity = Intensity;
        }
    }

    //服务器发过来的状态改变
    public class PlayerDeadAndReviveData
    {
        public ulong m_deadTime;
        public ulong m_code;
        public uint m_normalReviveCDTime;
		public byte m_moneyType;
		public uint m_value;
        public uint m_conut;
        public List<MoneyInit> m_lostMoney;
        /// <summary>
        /// Set of RevivaType flags from the server message, which may combine; for example 5 means
        /// campsite and now together.
        /// </summary>
        public uint m_revivaType;
        /// <summary>
        /// Bits of m_revivaType (see RevivalPanel.InitRevivaStyle): camp, camp after the countdown, instant.
        /// </summary>
        public enum RevivaType : uint
        {
            none = 0,
            campsite = 1,
            cdCampsite = 2,
            now = 4,
        }


        public PlayerDeadAndReviveData() { }

        /// <summary>
        /// Copies the death message field by field; a null message leaves every field at 0 or null.
        /// A non-null message is expected to carry m_reviveCost, which supplies the money type and
        /// value.
        /// </summary>
        public PlayerDeadAndReviveData(GS2U_PlayerDead msg)
        {
            if (msg != null)
            {
                m_deadTime = msg.m_deadTime;
                m_code = msg.m_code;
                m_normalReviveCDTime = msg.m_normalReviveCDTime;
				m_moneyType = msg.m_reviveCost.m_moneyType;
				m_value = msg.m_reviveCost.m_value;
                // The list reference is shared with the message, not copied, so changes made
                // through either are seen by both.
                m_lostMoney = msg.m_lostMoney;
                m_revivaType = msg.m_reviveType;
                m_conut = msg.m_reviveCount;
            }
        }

        /// <summary>
        /// Only the lost money list is dropped; times, cost, count and revive type stay for the
        /// next reader.
        /// </summary>
        public void ClearNeedFreshData()
        {
            m_lostMoney = null;
        }
    }

    /// <summary>
    /// UnInitGameSettingLocalData resets this and deadInfo to null on quit to login.
    /// </summary>
    public PlayerDeadAndReviveData playerReviveData;
    public Character.DeadInfo deadInfo;
    #endregion

    #region We have local data as long as you want to use
    //因为其他原因要在跑图的时候强制停止移动   ——  目标功能：锁定角色移动
    private bool m_Player_LockPositionFlag = false;

    //缓存设置切换屏幕用的

    private static Dictionary<int, KeyValuePair<int, int>> s_resolutionSets = null;
    /// <summary>
    /// Lazily built map from resolution level to (width, height): level 3 is the display size, 2 is
    /// 0.8 of it and 1 is 0.64 of it, truncated to ints. A 1920x1080 display gives 1920x1080,
    /// 1536x864 and 1228x691. It is built once from Screen.currentResolution at first use and then
    /// reused.
    /// </summary>
    private static Dictionary<int, KeyValuePair<int, int>> resolutionSets
    {
        get
        {
            if (s_resolutionSets == null)
            {
                Resolution nativeRes = Screen.currentResolution;
                s_resolutionSets = new Dictionary<int, KeyValuePair<int, int>>();
                var all = System.Enum.GetValues(typeof(MobileDetailSettingLevelPermits));
                if (all != null)
                {
                    for (int i = 0; i <= all.Length - 1; ++i)
                    {
                        // i counts the level down: with three enum values, i = 0, 1 and 2 fill
                        // keys 3, 2 and 1, each scaled by 0.8 to the power i.
                        s_resolutionSets[all.Length - i] = new KeyValuePair<int, int>((int)(nativeRes.width * Mathf.Pow(0.8f, i)), (int)(nativeRes.height * Mathf.Pow(0.8f, i)));
                    }
                }
            }
            return s_resolutionSets;
        }
    }

    /// <summary>
    /// Last level applied by SetResolutionWithLevel; -1 means none yet, so the first call always
    /// applies a size.
    /// </summary>
    private static int curResolutionSet = -1;

    /// <summary>
    /// Guards ResetQualityLevel so the device rating, quality level and cull profiles are set up
    /// only once per process.
    /// </summary>
    private static bool _screenSetResolution = false;
    /// <summary>
    /// Device rating from CaculateMobilePerformance; it reads Low until ResetQualityLevel has run.
    /// </summary>
    private static MobileDetailSettingLevelPermits _permitLevel = MobileDetailSettingLevelPermits.Low;
    public MobileDetailSettingLevelPermits mobileDetailSettingLevel
    {
        get
        {
            return _permitLevel;
        }
    }
    #endregion

    #region 玩家设置信息区域 player settings related code
    //动态加载设置

    private System.Collections.Generic.Dictionary<MobileDetailSettingLevelPermits, LayerCullDistancesInfo> m_layerCullCameraSetting = new System.Collections.Generic.Dictionary<MobileDetailSettingLevelPermits, LayerCullDistancesInfo>();

    /// <summary>
    /// Seconds between the frame rate checks that may switch the camera cull profile.
    /// </summary>
    private const float _updateIntervalTime = 45.0f;//时间间隔
    private Clocks m_updateInterval; //更新间隔
    #endregion

    #region 玩家信息读取
    /// <summary>
    /// Other players' name, effect and pet switches saved when SetPlayerALL hides everyone; -1
    /// means nothing has been saved.
    /// </summary>
    static int tempData_Player_OtherPlayerNames = -1;
    static int tempData_Player_OtherPlayerSpecialEffects = -1;
    static int tempData_Player_OtherPlayerPets = -1;

    #endregion

    #region 本地设置
    //--------------Character Related Setting Start-------------------
    //本地设置变量
    private static List<GameSettingLocalSave> ms_gameSettingLocalEnum = null;//gameSettingLocalEnum;
    /// <summary>
    /// Static cache of local values; null until InitGameSettingLocalData runs and again after
    /// UnInitGameSettingLocalData. While it is null, SaveLocalData writes only to disk and
    /// GetLocalData_AutoCheckDefault returns 1.
    /// </summary>
    private static Dictionary<GameSettingLocalSave, int> ms_gameSettingLocalSave = null;//gameSettingLocalSave Override

    /// <summary>
    /// Every read goes through InitGameSettingLocalData, so the first read builds the cache and
    /// every read also reloads the lock flag from PlayerPrefs.
    /// </summary>
    public Dictionary<GameSettingLocalSave, int> gameSettingLocalSave
    {
        get
        {
            return GameSettingData.Instance.InitGameSettingLocalData();
        }
    }

    public List<GameSettingLocalSave> gameSettingLocalEnum
    {
        get
        {
            return InitGameSettingLocalEnum();
        }
    }


    /// <summary>
    /// Updates the in-memory value and, only when saveToDisk is true, PlayerPrefs under the enum
    /// member's name such as "Player_Music"; renaming a member therefore moves its stored value to
    /// a new key. Nothing is applied to the game here.
    /// </summary>
    public void SaveLocalData(GameSettingLocalSave type, int value, bool saveToDisk = false)
    {
        if (saveToDisk)
        {
            PlayerPrefs.SetInt(type.ToString(), value);
            PlayerPrefs.Save();
        }
        if (ms_gameSettingLocalSave != null)
        {
            ms_gameSettingLocalSave[type] = value;
        }
    }

    /// <summary>
    /// Returns the cached value, else the PlayerPrefs value, else defaultValue, and caches whatever
    /// it found. If the cache cannot be built it returns 1 whatever defaultValue is. With nothing
    /// stored, GetLocalData(Player_Music) gives 1, which GetBoolValue reads as on.
    /// </summary>
    public int GetLocalData(GameSettingLocalSave type, int defaultValue = ms_commonDefault)
    {
        int ret = ms_commonDefault;
        Dictionary<GameSettingLocalSave, int> settingLocalSave = GameSettingData.Instance.gameSettingLocalSave;
        if (settingLocalSave != null && !settingLocalSave.TryGetValue(type, out ret))
        {
            ret = PlayerPrefs.GetInt(type.ToString(), defaultValue);
            settingLocalSave[type] = ret;
        }
        return ret;
    }

    /// <summary>
    /// Like GetLocalData, but the fallback comes from ms_defaultLocalSetting, for example 60 for
    /// Player_Music_vol. It reads the static cache directly and does not build it.
    /// </summary>
    public int GetLocalData_AutoCheckDefault(GameSettingLocalSave type)
    {
        int ret = ms_commonDefault;
        if (ms_gameSettingLocalSave != null && !ms_gameSettingLocalSave.TryGetValue(type, out ret))
        {
            ret = PlayerPrefs.GetInt(type.ToString(), GetDefaultLocalValue(type));
            ms_gameSettingLocalSave[type] = ret;
        }
        return ret;
    }

    /// <summary>
    /// Keys without an entry in ms_defaultLocalSetting default to 1.
    /// </summary>
    private int GetDefaultLocalValue(GameSettingLocalSave type)
    {
        int ret;
        if (!ms_defaultLocalSetting.TryGetValue(type, out ret))
        {
            return ms_commonDefault;
        }
        return ret;
    }

    //初始化
    public Dictionary<GameSettingLocalSave, int> InitGameSettingLocalData()
    {
        // Builds the static cache once: each of the 21 keys is read from PlayerPrefs or its
        // default and then applied through ImplementLocalDataFunc, so music, volumes, resolution,
        // frame cap and the other effects take their saved state at startup.
        InitGameSettingLocalEnum();
        if (ms_gameSettingLocalEnum != null && ms_gameSettingLocalSave == null)
        {
            // The dictionary must exist before the loop, because GetLocalData_AutoCheckDefault
            // only caches into a non-null dictionary and the setters called from
            // ImplementLocalDataFunc come back in through gameSettingLocalSave.
            ms_gameSettingLocalSave = new Dictionary<GameSettingLocalSave, int>();
            for (int i = 0; i < ms_gameSettingLocalEnum.Count; ++i)
            {
                var k = ms_gameSettingLocalEnum[i];
                var defaultValue = GetLocalData_AutoCheckDefault(k);
                ImplementLocalDataFunc(k, defaultValue);
            }
        }

        // Runs on every call, not only the first. A stored flag counts as set when it equals
        // "True", and SetLockPositionFlag then writes it back and saves PlayerPrefs.
        var golbalVarPostionFlag = PlayerPrefs.GetString("lockedPostionFlag");
        if (!string.IsNullOrEmpty(golbalVarPostionFlag))
        {
            SetLockPositionFlag(golbalVarPostionFlag == true.ToString());
        }

        return ms_gameSettingLocalSave;
    }

    /// <summary>
    /// Builds the key list once as every value from 0 to Count - 1 in order, so index i holds key
    /// i; SwitchLocalData depends on that order.
    /// </summary>
    static private List<GameSettingLocalSave> InitGameSettingLocalEnum()
    {
        //一开始获得保存的设置
        if (ms_gameSettingLocalEnum == null)
        {
            ms_gameSettingLocalEnum = new List<GameSettingLocalSave>();
            for (int i = 0; i < (int)GameSettingLocalSave.Count; ++i)
            {
                GameSettingLocalSave localSave = (GameSettingLocalSave)i;
                if (ms_gameSettingLocalEnum.IndexOf(localSave) == -1)
                {
                    ms_gameSettingLocalEnum.Add((GameSettingLocalSave)i);
                }
            }
        }
        return ms_gameSettingLocalEnum;
    }

    //反初始化
    public void UnInitGameSettingLocalData()
    {
        // Dropping the cache makes the next read rebuild it from PlayerPrefs, so values changed
        // without saveToDisk since the last SaveData do not survive this.
        if (ms_gameSettingLocalSave != null)
        {
            ms_gameSettingLocalSave.Clear();
            ms_gameSettingLocalSave = null;
        }

        playerReviveData = null;
        deadInfo = null;
        // Clears the SetPlayerALL stash, so the next show-all uses the stored switches instead.
        tempData_Player_OtherPlayerNames = -1;
        tempData_Player_OtherPlayerSpecialEffects = -1;
        tempData_Player_OtherPlayerPets = -1;
    }

    //重置
    public void ResetGameSettingLocalData()
    {
        // Reading the property builds the cache first if it does not exist yet.
        var allSettingData = this.gameSettingLocalSave;
        var allPushLocalKeyEnum = gameSettingLocalEnum;
        if (allSettingData != null && allPushLocalKeyEnum != null)
        {
            for (int i = 0; i < allPushLocalKeyEnum.Count; ++i)
            {
                var k = allPushLocalKeyEnum[i];
                var defaultValue = GetDefaultLocalValue(k);
                // Defaults go to memory only and reach PlayerPrefs on the next SaveData;
                // ImplementLocalDataFunc then applies each one to the game.
                SaveLocalData(k, defaultValue);
                ImplementLocalDataFunc(k, defaultValue);
            }
        }
    }

    //保存全部设置
    public void SaveData()
    {
        // Writes every cached local value to PlayerPrefs, then sends the player server switch
        // handled by SaveServerData.
        SaveLocalDatas();
        SaveServerData();
    }

    private void SaveServerData()
    {
        // Only the friend-mail switch is sent. Its index is at or above 1673600, so its current
        // bit goes out as a bit update.
        SaveServerDataToServer((uint)GameSettingType.PlayerBitVar_OnlyReceiveFriendMail);
    }

    private void SaveLocalDatas()
    {
        if (ms_gameSettingLocalEnum != null)
        {
            for (int i = 0; i < ms_gameSettingLocalEnum.Count; ++i)
            {
                var k = ms_gameSettingLocalEnum[i];
                // GetLocalData builds the cache if needed, and each value is written with
                // saveToDisk so PlayerPrefs is saved for every key.
                SaveLocalData(k, GetLocalData(k), true);
            }
        }
    }

    #endregion
    #region 设置接口区域
    //------------Interface External Function Start-------------

    //--------------------------------Setting Battle Related Function--------
    public void SetMusicPlay(int value)
    {
        // Switches count as on only when the value is exactly 1.
        bool isOn = GetBoolValue(value);

        SaveLocalData(GameSettingLocalSave.Player_Music, value);
        // The mute flag is set first; when turning on, the background music from Cfgmapsetting for
        // the active scene's map is started, if there is an active scene and a map entry.
        SoundSystem.isMuteBGMusic = !isOn;

        if (isOn)
        {
            Scene scene = null;
            scene = WorldState.activeScene;
            if (scene != null)
            {
                Cfgmapsetting map = Cfgmapsetting.Get(scene.mapId);
                if (map != null)
                {
                    SoundSystem.Instance.PlayBGMusic(map.music);
                }
            }
        }
    }

    public void ForceRePlayMusic()
    {
        // Turning music off and then on makes SetMusicPlay start the current map's music again. It
        // runs only when music is already on and leaves the stored value at 1.
        if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
        {
            Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingLocalSave.Player_Music, ms_commonZero);
            Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingLocalSave.Player_Music, ms_commonDefault);
        }
    }

    public void SetSoundPlay(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_SoundEffect, value);
        SoundSystem.isMuteOtherMusic = !isOn;
    }

    public bool GetMusicSwitchData()
    {
        return GetBoolValue(GetLocalData(GameSettingLocalSave.Player_Music));
    }

    public bool GetSoundSwitchData()
    {
        return GetBoolValue(GetLocalData(GameSettingLocalSave.Player_SoundEffect));
    }

    public void SetPlayerNameShow(int value)
    {
        bool isOn = GetBoolValue(value);

        // Only stores the value; nothing is applied to the scene here.
        SaveLocalData(GameSettingLocalSave.Player_OtherPlayerNames, value);
    }

    public void SetOtherPlayerPetShow(int value)
    {
        // Hides or shows every pet in the active scene that is not the local player's own; pets
        // spawned after this call are not touched by it.
        var isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_OtherPlayerPets, value);
        var scene = WorldState.activeScene;
        if(scene != null)
        {
            var petList = scene.entities.listPet;
            if(petList != null)
            {
                for(int i = 0; i < petList.Count; ++i)
                {
                    var pet = petList[i];
                    if(pet != null && !pet.IsLocal())
                    {
                        pet.SetVisible(isOn);
                    }
                }
            }
        }
    }

    public void SetPlayerEffectShow(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_OtherPlayerSpecialEffects, value);
    }

    /// <summary>
    /// Hiding stashes the current name, effect and pet switches and sets all three to 0; showing
    /// restores the stash, or the stored values when the stash is -1. Names 1 and pets 0 hide to 0
    /// and 0 and come back as 1 and 0. The stash stays filled after a restore until
    /// UnInitGameSettingLocalData resets it.
    /// </summary>
    public void SetPlayerALL(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_ShowAllPlayers, value);

        if (isOn)
        {
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerNames, tempData_Player_OtherPlayerNames == -1 ? GetLocalData(GameSettingLocalSave.Player_OtherPlayerNames) : tempData_Player_OtherPlayerNames);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerSpecialEffects, tempData_Player_OtherPlayerSpecialEffects == -1 ? GetLocalData(GameSettingLocalSave.Player_OtherPlayerSpecialEffects) : tempData_Player_OtherPlayerSpecialEffects);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerPets, tempData_Player_OtherPlayerPets == -1 ? GetLocalData(GameSettingLocalSave.Player_OtherPlayerPets) : tempData_Player_OtherPlayerPets);
        }
        else
        {
            // Must be read before the zeros below, because ImplementLocalDataFunc overwrites the
            // stored values with 0.
            tempData_Player_OtherPlayerNames = GetLocalData(GameSettingLocalSave.Player_OtherPlayerNames);
            tempData_Player_OtherPlayerSpecialEffects = GetLocalData(GameSettingLocalSave.Player_OtherPlayerSpecialEffects);
            tempData_Player_OtherPlayerPets = GetLocalData(GameSettingLocalSave.Player_OtherPlayerPets);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerNames, ms_commonZero);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerSpecialEffects, ms_commonZero);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerPets, ms_commonZero);
        }
    }

    /// <summary>
    /// Reads Player_ShowAllPlayers, not Player_OtherPlayerNames.
    /// </summary>
    public bool ShowPlayerName()
    {
        return GetBoolValue(GetLocalData(GameSettingLocalSave.Player_ShowAllPlayers));
    }

    public void SetPushMessage(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_PushMsg, value);
    }

    public void SetCameraShaking(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_ScreenShaking, value);
        // Takes effect at once on the camera shaker as well as being stored.
        PelroTo.VFX.VFXCameraShaker.Enabled = isOn;
    }

    public void SetDayNightSystem(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_DayNight, value);
    }

    /// <summary>
    /// Re-runs the day/night setter with the stored value.
    /// </summary>
    public void ResetDayNightSystem()
    {
        int value = GetLocalData(GameSettingLocalSave.Player_DayNight);
        SetDayNightSystem(value);
    }

    public void SetMonsterBloodShow(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_MonsterBlood, value);
    }

    public bool GetBloodShowShowSwitchFromLocal()
    {
        return GetBoolValue(GetLocalData(GameSettingLocalSave.Player_MonsterBlood));
    }

    public void SetPowerSavingModeShow(int value)
    {
        bool isOn = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_PowerSavingMode, value);
        PowerSavingTips.SetPowerSavingState(isOn);
        // The frame cap switches between the two ClientProxy limits as power saving turns on or
        // off.
        Application.targetFrameRate = isOn ? ClientProxy.powingSavingMaxTargetFrame : ClientProxy.normalMaxTargetFrame;
    }

    public void SaveMusicVol(int value)
    {
        // Volume is 0 to 100 in settings and 0 to 1 in SoundSystem: 60 becomes 0.6.
        SoundSystem.bgMusicVolume = value * 1.0f / 100;
        SaveLocalData(GameSettingLocalSave.Player_Music_vol, value);
    }

    public void SaveSoundVol(int value)
    {
        SoundSystem.otherMusicVolume = value * 1.0f / 100;
        SaveLocalData(GameSettingLocalSave.Player_Sound_vol, value);
    }

    //--------------本地性能设置相关函数--------------
    public void SaveEffectLODSetting_Scene(int curLevel)
    {
        // Stored in memory only; nothing is applied here and nothing is written to disk.
        SaveLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Scene, curLevel);
    }

    public int GetEffectLODSetting_Scene()
    {
        // The fallback comes from ms_defaultLocalSetting, so an unset value reads 1.
        return GetLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Scene, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_EffectLOD_Scene));
    }

    public void SaveEffectLODSetting_Skill(int curLevel)
    {
        // Saved to disk at once and applied to the current scene and ModelInfoCache.
        SaveLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Skill, curLevel, true);
        SetEffectLODSetting_Skill(curLevel);
    }

    public int GetEffectLODSetting_Skill()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Skill, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_EffectLOD_Skill));
    }

    /// <summary>
    /// Also runs on every scene entry through SetEffectLODSetting_Skill_SceneLoad.
    /// </summary>
    private void SetEffectLODSetting_Skill(int curLevel)
    {
        Scene.SetCurrentSceneVFXLOD(curLevel);
        PelroTo.ModelInfoCache.modelVfxLOD = (int)curLevel;
    }

    /// <summary>
    /// The map id is not needed: the saved level is read and applied to the new scene.
    /// </summary>
    private void SetEffectLODSetting_Skill_SceneLoad(int mapID)
    {
        SetEffectLODSetting_Skill(GetEffectLODSetting_Skill());
    }

    public void SaveOtherEffectMaximumSetting(int curLevel)
    {
        SaveLocalData(GameSettingLocalSave.GameSetting_OtherEffectMaximum, curLevel);
    }

    public int GetOtherEffectMaximumSetting()
    {
        // An unset value reads 100, msr_maxMaximumEffect.
        return GetLocalData(GameSettingLocalSave.GameSetting_OtherEffectMaximum, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_OtherEffectMaximum));
    }

    public void SaveRPModelReplaceSetting(int curLevel)
    {
        SaveLocalData(GameSettingLocalSave.GameSetting_rpModelReplace, curLevel);
    }

    public int GetRPModelReplaceSetting()
    {
        // An unset value reads 1.
        return GetLocalData(GameSettingLocalSave.GameSetting_rpModelReplace, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_rpModelReplace));
    }

    public void SetPlayerShowMaximum(int value)
    {
        // Only sent as plain key 35010; gameSettingData is not updated here, so
        // GetPlayerShowMaximum returns the old value until that key is stored.
        SendSingleIterateSwitches((ushort)GameSettingType.ClientVar_ScreenPlayerNumber, (uint)value);
    }

    //默认显示角色数量
    public uint GetPlayerShowMaximum()
    {
        // A missing or 0 value reads as 1, so the result is at least 1.
        uint temp = 0;
        TryGetServerDataFromDict((ushort)GameSettingType.ClientVar_ScreenPlayerNumber, out temp);
        if (temp <= 0)
        {
            temp = 1;
        }
        return temp;
    }

    public void ResetQualityLevel()
    {
        // Runs once per process: rates the device, selects the named quality level, then builds
        // the cull profiles and sets the resolution.
        if (!_screenSetResolution)
        {
            _screenSetResolution = true;
            _permitLevel = CaculateMobilePerformance();
            // High devices use "BrameroHalf", Normal "BrameroQuarter" and Low "BrameroEighth"; a
            // name missing from QualitySettings.names leaves the quality level unchanged.
            switch (_permitLevel)
            {
                case MobileDetailSettingLevelPermits.Low:
                    DecreaseQualityLevel(ms_commonDefault, "BrameroEighth");
                    break;
                case MobileDetailSettingLevelPermits.Normal:
                    DecreaseQualityLevel(ms_commonDefault, "BrameroQuarter");
                    break;
                case MobileDetailSettingLevelPermits.High:
                    DecreaseQualityLevel(ms_commonZero, "BrameroHalf");
                    break;
            }
            InitRuntimeAutoSetting(_permitLevel);
        }
    }

    //根据不同的配置加载的时间来决定机型的好坏
    private MobileDetailSettingLevelPermits CaculateMobilePerformance()
    {
        // Time spent loading the binary config, converted from seconds to milliseconds. Under 100
        // ms is High, under 260 ms Normal, anything else Low; 0.15 s gives 150 ms and so Normal.
        float cfgLoadTS = Database.ConfigManager.timeOfLoadCfgBinary * 1000;//转毫秒
        if (cfgLoadTS < 100)
        {
            return MobileDetailSettingLevelPermits.High;
        }
        else if (cfgLoadTS < 260)
        {
            return MobileDetailSettingLevelPermits.Normal;
        }
        return MobileDetailSettingLevelPermits.Low;
    }

    /// <summary>
    /// Selects the quality level whose name matches exactly. Exceptions from QualitySettings are
    /// logged to RunningLog instead of thrown.
    /// </summary>
    private void DecreaseQualityLevel(int minusLevel, string qualityName)
    {
        try
        {
            string[] strs = QualitySettings.names;
            if (strs != null)
            {
                for (int i = 0; i < strs.Length; ++i)
                {
                    if (strs[i] == qualityName)
                    {
                        // The second argument is Unity's applyExpensiveChanges; false means costly
                        // changes such as anti-aliasing are not applied at this point.
                        QualitySettings.SetQualityLevel(i, false);
                        break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", string.Format("DecreaseQualityLevel Exception : {0}", e));
        }
    }

    /// <summary>
    /// Picks a cull profile by frame rate: under 16 is Low, under 24 Normal, else High, so 20 fps
    /// picks Normal. The profile sets the main camera's cull distances and may lower the saved
    /// skill LOD. Nothing happens without a main camera or before the profiles exist.
    /// </summary>
    public void UpdateFPSInfo(float fps)
    {
        Camera cam = Common.CommonHelper.EntityHelps.getMainCamera;
        if (cam != null && m_layerCullCameraSetting != null)
        {
            LayerCullDistancesInfo val = null;

            if (fps < 16f)
            {
                m_layerCullCameraSetting.TryGetValue(MobileDetailSettingLevelPermits.Low, out val);
            }
            else if (fps < 24f)
            {

                m_layerCullCameraSetting.TryGetValue(MobileDetailSettingLevelPermits.Normal, out val);
            }
            else
            {

                m_layerCullCameraSetting.TryGetValue(MobileDetailSettingLevelPermits.High, out val);
            }

            if (val != null)
            {
                val.ApplyToCamera(cam);
                val.ApplyToSetting();
            }

        }
    }

    /// <summary>
    /// Starts the frame rate clock only once, but rebuilds all three cull profiles on each call.
    /// </summary>
    private void InitRuntimeAutoSetting(MobileDetailSettingLevelPermits set)
    {
        if (m_updateInterval == null)
        {
            // The interval is _updateIntervalTime; OnUpdate feeds this clock every frame and
            // checks TimesUp.
            m_updateInterval = new Clocks(_updateIntervalTime, false, null, null);
            m_updateInterval.StartCountFPS();
        }
        if (m_layerCullCameraSetting == null)
        {
            m_layerCullCameraSetting = new Dictionary<MobileDetailSettingLevelPermits, LayerCullDistancesInfo>();
        }

        //High
        LayerCullDistancesInfo line_100_elite_2 = new LayerCullDistancesInfo();
        // Layers not listed keep 100. In each profile the three terrain layers get 15 more than
        // the object layers, and LocalPlayer stays at 1000 in all three.
        m_layerCullCameraSetting[MobileDetailSettingLevelPermits.High] = line_100_elite_2;
        line_100_elite_2.SetLayerCullDistance(
            new KeyValuePair<int, float>(LayerUtils.Default, 145),
            new KeyValuePair<int, float>(LayerUtils.MissionObjection, 145),
            new KeyValuePair<int, float>(LayerUtils.UnselectableObj, 145),
            new KeyValuePair<int, float>(LayerUtils.Trigger, 145),
            new KeyValuePair<int, float>(LayerUtils.RemotePlayer, 145),
            new KeyValuePair<int, float>(LayerUtils.SceneObject, 145),
            new KeyValuePair<int, float>(LayerUtils.Terrain, 160),
            new KeyValuePair<int, float>(LayerUtils.TerrainObj, 160),
            new KeyValuePair<int, float>(LayerUtils.LocalPlayer, 1000),
            new KeyValuePair<int, float>(LayerUtils.TerrainMesh, 160)
        );

        //Normal
        LayerCullDistancesInfo line_95_normal_2 = new LayerCullDistancesInfo();
        // Normal is 10 less than High on every listed layer except LocalPlayer.
        m_layerCullCameraSetting[MobileDetailSettingLevelPermits.Normal] = line_95_normal_2;
        line_95_normal_2.SetLayerCullDistance(
            new KeyValuePair<int, float>(LayerUtils.Default, 135),
            new KeyValuePair<int, float>(LayerUtils.MissionObjection, 135),
            new KeyValuePair<int, float>(LayerUtils.UnselectableObj, 135),
            new KeyValuePair<int, float>(LayerUtils.Trigger, 135),
            new KeyValuePair<int, float>(LayerUtils.RemotePlayer, 135),
            new KeyValuePair<int, float>(LayerUtils.SceneObject, 135),
            new KeyValuePair<int, float>(LayerUtils.Terrain, 150),
            new KeyValuePair<int, float>(LayerUtils.TerrainObj, 150),
            new KeyValuePair<int, float>(LayerUtils.LocalPlayer, 1000),
            new KeyValuePair<int, float>(LayerUtils.TerrainMesh, 150)
        );

        //Low
        LayerCullDistancesInfo line_95_lowlevel_3 = new LayerCullDistancesInfo();
        // Low is another 10 less than Normal.
        m_layerCullCameraSetting[MobileDetailSettingLevelPermits.Low] = line_95_lowlevel_3;
        line_95_lowlevel_3.SetLayerCullDistance(
            new KeyValuePair<int, float>(LayerUtils.Default, 125),
            new KeyValuePair<int, float>(LayerUtils.MissionObjection, 125),
            new KeyValuePair<int, float>(LayerUtils.UnselectableObj, 125),
            new KeyValuePair<int, float>(LayerUtils.Trigger, 125),
            new KeyValuePair<int, float>(LayerUtils.RemotePlayer, 125),
            new KeyValuePair<int, float>(LayerUtils.SceneObject, 125),
            new KeyValuePair<int, float>(LayerUtils.Terrain, 140),
            new KeyValuePair<int, float>(LayerUtils.TerrainObj, 140),
            new KeyValuePair<int, float>(LayerUtils.LocalPlayer, 1000),
            new KeyValuePair<int, float>(LayerUtils.TerrainMesh, 140)
        );

        // With checkDefault, SetResolutionWithLevel uses the saved resolution level, default 3
        // (High), instead of the rating passed here.
        SetResolutionWithLevel((int)set, true);
    }

    /// <summary>
    /// Clamps the level to 1..3, saves it to disk and switches to full screen at that size from
    /// resolutionSets; a level 5 applies level 3. A call with the level last applied does nothing.
    /// </summary>
    public void SetResolutionWithLevel(int level, bool checkDefault = false)
    {
        if (checkDefault)
        {
            level = GetLocalData_AutoCheckDefault(GameSettingLocalSave.GameSetting_ScreenResolution);
        }

        if (level != curResolutionSet)
        {
            curResolutionSet = Mathf.Clamp(level, (int)MobileDetailSettingLevelPermits.Low, (int)MobileDetailSettingLevelPermits.High);
            SaveLocalData(GameSettingLocalSave.GameSetting_ScreenResolution, curResolutionSet, true);
            KeyValuePair<int, int> resolution;
            if (resolutionSets.TryGetValue(curResolutionSet, out resolution))
            {
                Screen.SetResolution(resolution.Key, resolution.Value, true);
            }
        }
    }

    public int GetMusicVol()
    {
        // An unset volume reads 60.
        return GetLocalData_AutoCheckDefault(GameSettingLocalSave.Player_Music_vol);
    }

    public int GetSoundVol()
    {
        return GetLocalData_AutoCheckDefault(GameSettingLocalSave.Player_Sound_vol);
    }

    public void SetChooseTarget(int value)
    {
        // Passed straight to ItemUse with no range check here.
        ItemUse.chooseTargetValue = value;

    }

    public int GetResolutionLevel()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_ScreenResolution, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_ScreenResolution));
    }
    //--------------性能设置相关函数结束--------------

    //--------------------------------Local Value Caculate---
    /// <summary>
    /// 根据枚举return相应的设置值 ，可能返回false，枚举内没有定义该枚举对应的操作，若返回true则success处理成功
    /// </summary>
    //内置操作
    public bool ImplementLocalDataFunc(GameSettingLocalSave enumType, int value)
    {
        // Stores the value, then runs the setter for the key; the setters store it again, and some
        // also write to disk. Returns false, with the value still stored, for keys without a case
        // such as GameSetting_EffectLOD_Scene, GameSetting_OtherEffectMaximum,
        // GameSetting_rpModelReplace and GameSetting_PlayerShowMaximum_abandon.
        bool success = true;
        SaveLocalData(enumType, value);
        switch (enumType)
        {
            case GameSettingLocalSave.Player_Music:
                {
                    SetMusicPlay(value);
                    break;
                }
            case GameSettingLocalSave.Player_SoundEffect:
                {
                    SetSoundPlay(value);
                    break;
                }
            case GameSettingLocalSave.Player_OtherPlayerPets:
                {
                    SetOtherPlayerPetShow(value);
                    break;
                }
            case GameSettingLocalSave.Player_PushMsg:
                {
                    SetPushMessage(value);
                    break;
                }
            case GameSettingLocalSave.Player_OtherPlayerNames:
                {
                    SetPlayerNameShow(value);
                    break;
                }
            case GameSettingLocalSave.Player_OtherPlayerSpecialEffects:
                {
                    SetPlayerEffectShow(value);
                    break;
                }
            case GameSettingLocalSave.Player_ScreenShaking:
                {
                    SetCameraShaking(value);
                    break;
                }
            case GameSettingLocalSave.Player_ShowAllPlayers:
                {
                    SetPlayerALL(value);
                    break;
                }
            case GameSettingLocalSave.Player_MonsterBlood:
                {
                    SetMonsterBloodShow(value);
                    break;
                }
            case GameSettingLocalSave.Player_DayNight:
                {
                    SetDayNightSystem(value);
                    break;
                }
            case GameSettingLocalSave.Player_PowerSavingMode:
                {
                    SetPowerSavingModeShow(value);
                    break;
                }
            case GameSettingLocalSave.GameSetting_EffectLOD_Skill:
                {
                    SaveEffectLODSetting_Skill(value);
                    break;
                }
            case GameSettingLocalSave.GameSetting_ScreenResolution:
                {
                    // No checkDefault here, so the given level is applied as is.
                    SetResolutionWithLevel(value);
                    break;
                }
            case GameSettingLocalSave.Player_ChooseTarget:
                {
                    SetChooseTarget(value);
                    break;
                }
            case GameSettingLocalSave.Player_Music_vol:
                {
                    SaveMusicVol(value);
                    break;
                }
            case GameSettingLocalSave.Player_Sound_vol:
                {
                    SaveSoundVol(value);
                    break;
                }
            // Counted as handled, with nothing applied.
            case GameSettingLocalSave.Player_FilmQuality:
                {
                    break;
                }
            default:
                {
                    success = false;
                    break;
                }
        }
        return success;
    }

    /// <summary>
    /// True only when the stored value is exactly 1.
    /// </summary>
    public bool isSwitchOn(GameSettingLocalSave type)
    {
        return GetBoolValue(GetLocalData(type));
    }

    //--------------------------------Setting Switch Function--
    public void SwitchLocalData(GameSettingLocalSave type, bool isOn)
    {
        // The index equals the key because the list holds keys 0..Count-1 in order; the list
        // exists only after InitGameSettingLocalEnum has run.
        ImplementLocalDataFunc(ms_gameSettingLocalEnum[(int)type], isOn ? 1 : 0);
    }

    public int GetLocalValue(GameSettingLocalSave type)
    {
        return GetLocalData(type);
    }

    //---------------------------------Lock Target Position Tower Defense----
    public bool GetLockPositionFlag()
    {
        return m_Player_LockPositionFlag;
    }

    /// <summary>
    /// Stored as "True" or "False" and saved at once, so it survives a restart;
    /// InitGameSettingLocalData reads it back.
    /// </summary>
    public void SetLockPositionFlag(bool value)
    {
        m_Player_LockPositionFlag = value;
        PlayerPrefs.SetString("lockedPostionFlag", m_Player_LockPositionFlag.ToString());
        PlayerPrefs.Save();
    }

    //Coroutine Function
    IEnumerator FuncByFunc(Action<bool> preFunc, float deltaTime, Action<bool> laterFunc)
    {
        // Calls preFunc(false), waits deltaTime seconds of scaled game time, then calls
        // laterFunc(false); either callback may be null.
        if (preFunc != null)
        {
            preFunc(false);
        }

        yield return new WaitForSeconds(deltaTime);
        if (laterFunc != null)
        {
            laterFunc(false);
        }
    }

    public static bool GetBoolValue(int value)
    {
        // Only 1 counts as on; 0, 2 and every other value count as off.
        return value == ms_commonDefault;
    }

    public static bool GetBoolValue(uint value)
    {
        return value == ms_commonDefault;
    }
    //------------Interface External Function End------------
    #endregion

    #region 本地和服务器设置接口方法
    //------------Interface Of MainContent External Function Start-------------

	//保存服务端变量
	public void InitServerSavedGameSettingData(List<VariantInfo> dataList)
	{
	    // Applies each plain server variable in list order; null entries and a null list are
	    // skipped.
	    if(dataList != null)
	    {
	        for(int i = 0 ; i < dataList.Count; ++i)
	        {
	            var data = dataList[i];
	            if(data != null)
	            {
	                ImplementServerDatas(data.m_index, data.m_value);
	                // Once the auto-heal item id is stored, the main panel's item use is
	                // re-initialised, if the panel and its item use exist.
	                if(data.m_index == (int)GameSettingType.ClientVar_AutoHeal_ItemID)
	                {
						var mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
						if (mainPanel != null && mainPanel.m_itemUse != null)
						{
	                    	mainPanel.m_itemUse.InitItemUse();
						}
	                }
	            }
	        }
	    }
	}

	//保存服务器位变量
	public void InitServerSavedGameSettingData(List<SwitchVariantInfo> dataList)
	{
		// doSaveToServer is false, so bits received from the server are not sent back to it.
		if(dataList != null)
		{
			for(int i = 0; i < dataList.Count; ++i)
			{
				var data = dataList[i];
				if(data != null)
				{
                    SwitchServerData((GameSettingType)data.m_bitIndex, data.m_bitValue, false);
				}
			}
		}
	}

    //清空服务端变量
    public void UnInitServerSavedGameSettingData()
    {
        // Clears every server value; later reads fall back to ms_defaultServerSetting, or to 0.
        if (gameSettingData != null)
        {
            gameSettingData.Clear();
        }
        if (gameSettingDataList != null)
        {
            gameSettingDataList.Clear();
        }
    }

	//发送服务器位变量指令
	//位变量保存
	private static void SendSingleSwitchVariantInfo(GameSettingType index, bool value)
	{
        // One bit update: the bit's full enum number goes to the server, not its word key.
        var msg = new Any_UpdateBitVariant();
		if (msg.m_updateVariantList == null)
		    msg.m_updateVariantList = new List<SwitchVariantInfo>();
		if(msg.m_updateVariantList != null)
		{
            var data = new SwitchVariantInfo();
			data.m_bitIndex = (uint)index;
			data.m_bitValue = value;
			msg.m_updateVariantList.Add(data);
		}
		Networker.Instance.SendMessage (msg);
	}

	//位变量保存
	private static void SendMultiSwitchVariantInfo(List<GameSettingType> indexes, List<bool> values)
	{
		// Nothing is sent for null or empty lists; otherwise pairs are sent up to the shorter
		// list's length.
		if(indexes == null || values == null || indexes.Count == 0 || values.Count == 0)
		    return;
        var msg = new Any_UpdateBitVariant();
		if (msg.m_updateVariantList == null)
			msg.m_updateVariantList = new List<SwitchVariantInfo>();
		if(msg.m_updateVariantList != null)
		{
		    for(int i = 0; i < indexes.Count && i < values.Count; ++i)
		    {
                var data = new SwitchVariantInfo();
				data.m_bitIndex = (uint)indexes[i];
				data.m_bitValue = values[i];
		        msg.m_updateVariantList.Add(data);
		    }
		}
		Networker.Instance.SendMessage (msg);
	}

	//发送服务器Key/Value指令
	//传一个值发送
	private static void SendSingleIterateSwitches(ushort key, uint switches)
    {
        // One plain update keyed by a ushort; used both for plain variables and for whole 32-bit
        // words.
        var msg = new Any_UpdateVariant();
        if (msg.m_updateVariantList == null)
            msg.m_updateVariantList = new List<VariantInfo>();
        if (msg.m_updateVariantList != null)
        {
            var data = new VariantInfo();
            data.m_index = key;
            data.m_value = switches;
            msg.m_updateVariantList.Add(data);
        }
        Networker.Instance.SendMessage(msg);
    }

	//传一组值
    private static void SendSingleIterateSwitches(List<ushort> keys, List<uint> switchGroups)
    {
        // Same pairing rule as SendMultiSwitchVariantInfo: nothing for empty input, otherwise up
        // to the shorter list.
        if (keys == null || switchGroups == null || keys.Count == 0 || switchGroups.Count == 0)
            return;
        var msg = new Any_UpdateVariant();
        if (msg.m_updateVariantList == null)
            msg.m_updateVariantList = new List<VariantInfo>();
        if (msg.m_updateVariantList != null)
        {
            for (int i = 0; i < keys.Count && i < switchGroups.Count; ++i)
            {
                var data = new VariantInfo();
                data.m_index = keys[i];
                data.m_value = switchGroups[i];
                msg.m_updateVariantList.Add(data);
            }
        }
        Networker.Instance.SendMessage(msg);
    }

    //------------Interface Of MainContent External Function End-------------
    #endregion

    //********************Use For GameSettingType For KVP******************
    #region 服务器数据
    private ushort Setting_Switch_BitSize = 32;
    /// <summary>
    /// Server values by key: plain variables under their own number and bit words under enum index
    /// / 32, for example key 52302 for GlobalBitVarReadOnly_MallRecharge.
    /// </summary>
    public Dictionary<ushort, uint> gameSettingData = new Dictionary<ushort, uint>();
    public List<ushort> gameSettingDataList = new List<ushort>();
    #endregion

    #region 服务器数据反初始化
    //------------服务器数据反初始化----------
    //反初始化
    void UnInitGameSettingServerDataDice()
    {
        // Same clearing as UnInitServerSavedGameSettingData, run from Uninitialize.
        if (gameSettingData != null)
        {
            gameSettingData.Clear();
        }
        if (gameSettingDataList != null)
        {
            gameSettingDataList.Clear();
        }
    }
    #endregion

    //位变量保存到字典
    public void SaveServerDataToDict(uint enumIndex, bool switchOn)
    {
        //forcible convert data type
        //big index config in one byte array values

        ushort byteIndex = (ushort)(enumIndex / Setting_Switch_BitSize);
        int bitIndex = (int)(enumIndex % Setting_Switch_BitSize);
        uint data_Serv = 0;
        // A word that is not stored starts from the default table, or from 0.
        TryGetServerDataFromDict(byteIndex, out data_Serv);
        //convert data as one array read it by bit
        List<uint> temp_list = new List<uint>();
        // Unpacks the word into 32 entries of 0 or 1, lowest bit first.
        for (int i = 0; i < (int)Setting_Switch_BitSize; ++i)
        {
            var set = (data_Serv >> i) & 1;
            temp_list.Add(set);
        }
        //modify one of the datas
        ContainerUtils.ListAddToTagIndex<uint>(temp_list, bitIndex, (uint)(switchOn ? 1 : 0), 0);

        //now we have a result from byte result
        uint result = 0;
        // Repacks at most 32 entries so entry i becomes bit i; when entry 1 becomes 1, a stored
        // word of 5 repacks as 7.
        for (int i = 0; i < (int)Setting_Switch_BitSize && i < temp_list.Count; ++i)
        {
            result |= (temp_list[i] << i);
        }
        // Stores the whole word; nothing is sent to the server here.
        ContainerUtils.DictionaryAdd(gameSettingData, byteIndex, result);
    }

    //保存到服务器
    void SaveServerDataToServer(uint enumIndex)
    {
        //forcible convert data type
        if (enumIndex >= (int)GameSettingType.GlobalBitVarReadOnly_StartBit)
        {
            //big index save as bit
            uint result = 0;
            //find exist
            if (TryGetEnumIndexedServerDataFromDict(enumIndex, ref result))
            {
                // Indices at or above 1673600 are sent as one bit, and only when a value is found
                // in the stored word or in the defaults.
                SendSingleSwitchVariantInfo((GameSettingType)enumIndex, GetBoolValue(result));
            }
        }
        else
        {
            // Below 1673600 the index is turned into a word key, and the whole stored word, or 0,
            // is sent as a plain update.
            ushort byteIndex = (ushort)(enumIndex / Setting_Switch_BitSize);
            uint modifiedValue = 0;
            TryGetServerDataFromDict(byteIndex, out modifiedValue);
            SendSingleIterateSwitches(byteIndex, modifiedValue);
        }
    }

    //保存到服务器
    void SaveServerDataToServer(ushort key, uint playerVar)
    {
        SendSingleIterateSwitches(key, playerVar);
    }

    //非位变量保存
    void SaveServerDataToDict(ushort key, uint playerVar)
    {
        // Stores a plain variable locally without sending it.
        ContainerUtils.DictionaryAdd(gameSettingData, key, playerVar);
    }
    #region 服务器设置数据的get和set部分
    //------------服务器数据存储过程----------
    //尝试从整个KVP里取数据
    public void TryGetServerDataFromDict(ushort index, out uint data)
    {
        // A missing key falls back to ms_defaultServerSetting under the key cast to
        // GameSettingType, and otherwise to 0.
        data = 0;
        if (gameSettingData == null || !gameSettingData.TryGetValue(index, out data))
        {
            TryGetEnumIndexedServerDataFromDefaultDict((GameSettingType)index, out data);
        }
    }

    public void TryGetServerDataFromDict(ushort index, ref uint data, uint defaultData)
    {
        data = defaultData;
        if (gameSettingData != null)
        {
            gameSettingData.TryGetValue(index, out data);
        }
    }
    //从位枚举里取数据
    public bool TryGetEnumIndexedServerDataFromDict(uint enumIndex, ref uint data)
    {
        // Reads one bit: the bit of the stored word if the word exists, else the bit's default.
        // GlobalBitVarReadOnly_MallRecharge reads 1 from ms_defaultServerSetting until key 52302
        // arrives, then bit 1 of that word. Returns false when gameSettingData is null or neither
        // source has the bit.
        bool success = false;
        if (gameSettingData != null)
        {
            ushort byteIndex = (ushort)(enumIndex / Setting_Switch_BitSize);
            int bitIndex = (int)(enumIndex % Setting_Switch_BitSize);
            uint dList;
            //find exist
            if (gameSettingData != null && gameSettingData.TryGetValue(byteIndex, out dList))
            {
                // Shifts the wanted bit down and masks it, giving 0 or 1.
                data = (dList >> bitIndex) & 1;

                success = true;
            }
            //!!-- Use Default Protocal --!! 
            else
            {
                success = TryGetEnumIndexedServerDataFromDefaultDict((GameSettingType)enumIndex, out data);

            }

        }
        return success;
    }

    public bool TryGetEnumIndexedServerDataFromDict_Bool(uint enumIndexa)
    {
        uint value = 0;
        // True only when the bit is found and is 1.
        return TryGetEnumIndexedServerDataFromDict(enumIndexa, ref value) && GetBoolValue(value);
    }


    //尝试从整个KVP里取数据 ==> 整个KVP里取不到用默认值
    private bool TryGetEnumIndexedServerDataFromDefaultDict(GameSettingType enumType, out uint data)
    {
        // Only keys in ms_defaultServerSetting succeed; otherwise data is 0.
        bool success = false;
        data = 0;

        if (ms_defaultServerSetting != null)
        {
            success = ms_defaultServerSetting.TryGetValue(enumType, out data);
        }
        return success;
    }

    //处理服务器发来的位变量
    public void ImplementServerData(GameSettingType type, uint value)
    {
        // Handles single bits only; indices below 1673600 are plain or word keys, and they are
        // logged and ignored.
        if ((uint)type < (int)GameSettingType.GlobalBitVarReadOnly_StartBit)
        {
            Debug.Log("This Function should use for save Var large then " + (int)GameSettingType.GlobalBitVarReadOnly_StartBit + " in GameSettingType enum GlobalBitVarReadOnly_StartBit; Ignore " + type + "->" + value);
            return;
        }
        uint enumIndex = (uint)type;
        // The bit is stored before the UI is updated, so a handler that reads it back gets the new
        // value.
        SaveServerDataToDict(enumIndex, GetBoolValue(value));

        switch (type)
        {
            #region GlobalVarReadOnly_Start-GlobalVarReadOnly_End
            case GameSettingType.GlobalBitVarReadOnly_Hide_QQ:
            {
				SetUIShowHideVerify(value);
			}break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_ActiveCode:
            {
				NoticePanel.SetShowByCommand_ActCode(value);
            }break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_MobileBind:
            {
				// Both welfare panels take the same value.
				Welfare.WelfarePanel.showByCommand_mobileBind = Welfare.NewWelfarePanel.showByCommand_mobileBind = value;
            }break;
            case GameSettingType.PlayerBitVar_OnlyReceiveFriendMail:
            {
                GameSetting.SetPanelObjState_ServerDatas();
            }break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_Rank:
            {
                ActivityPanel.ResetUI();
            }break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_LuckyDraw:
            {
                Singleton<LuckyCoinLogic>.Instance.SetShowLuckDraw(GetBoolValue(value));
				Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.FriedsLottery, 0);
            }break;
            case GameSettingType.PlayerVarReadOnly_KoreaGift:
            case GameSettingType.GlobalBitVarReadOnly_GrowUp:
            {
				Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.GrowGift, 0);
            }
            break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_Daily_AccCharge:
            {

                Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.RechargeDay, 0);
            }
            break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_MonWelfare:
            {

                Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.MonthCard, 0);
            }
            break;
            case GameSettingType.GlobalBitVarReadOnly_Business_Accumulate2:
            {
                Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.GloryPraise, 0);
            }
            break;
            case GameSettingType.GGlobalBitVarReadOnly_Hide_LOTTERY_SYS:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Lottery, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_CollectionWords://收集文字
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Collectword, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_MallRecharge://商城充值
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Recharge, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_RechargeActivity://充值活动
                {
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Lottery://抽一抽
                {
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Darkness://黑暗领域
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.DarkLand, GameSetting.GetBool(value));
                    Singleton<Daily.DailyManager>.Instance.CheckValid(Daily.DailyType.DarkLand);
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_PetBattle://宠物野外战斗
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.PetLand, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_WelfareBtn://福利按钮
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Welfare, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_ShopBtn://商店按钮
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Shop, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_SecretShopBtn:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.SecretShop, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_FaceBook:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.FaceBook, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            // One switch controls both the wing and closet menu entries.
            case GameSettingType.GlobalBitVarReadOnly_playerWing:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Wing, GameSetting.GetBool(value));
                    MainMenuPanel.SetServerPanelActive(TMenuType.Closet, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Trade:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Bussy, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            // FirstRecharge (bit 21 of key 52301) and CashGift (bit 26 of the same key) both drive
            // the CashGift menu entry. Bits of a word are applied lowest first, so CashGift's
            // value is the one left.
            case GameSettingType.GlobalBitVarReadOnly_Business_FirstRecharge:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.CashGift, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_RedEnvelope:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.RedEnvelope, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_GrowUpActive:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.GrowthFundActive, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_GrowUpGet:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.GrowthFundGet, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_Accumulate:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.CumulativeRecharge, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_Consume:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.RechargeRebate, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_CashGift:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.CashGift, GameSetting.GetBool(value));
                    ActivityPanel.ResetUI();
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_DayGift:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.DailyGift, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_PlayerRune:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Rune, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_WeddingSite:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.Marriage, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_CloseAfterUpdate:
                {
                    // Written to PlayerPrefs as 1 or 0 under "force_kill_enable", without calling
                    // Save here.
                    PlayerPrefs.SetInt("force_kill_enable", GameSetting.GetBool(value) ? 1 : 0);
                }
                break;

            case GameSettingType.GlobalBitVarReadOnly_Business_DialDiamond:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.DialDiamond, GameSetting.GetBool(value));
                }
                break;

            case GameSettingType.GlobalBitVarReadOnly_GroupBuy:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.GroupBuy, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_Business_DialBindDiamond:
                {
                    OperationActivity.OperationActivityManager.Instance.AddOpenActivity(OperationActivity.OperationActivityType.DialBindDiamond, GameSetting.GetBool(value));
                }
                break;
            case GameSettingType.GlobalBitVarReadOnly_equipStar:
                {
                    MainMenuPanel.SetServerPanelActive(TMenuType.EquipUpStar, GameSetting.GetBool(value));
                }
                break;
            // These bits are only stored and signalled; no UI changes here.
            case GameSettingType.GlobalBitVarReadOnly_Hide_ManualUpdate:
            case GameSettingType.GlobalBitVarReadOnly_Hide_BugReport:
            case GameSettingType.GlobalBitVarReadOnly_Hide_ChargeButton:
            case GameSettingType.GlobalBitVarReadOnly_Hide_GameResourceUpdate:
            case GameSettingType.GlobalBitVarReadOnly_Hide_TransButton:
            case GameSettingType.GlobalBitVarReadOnly_RiftBtn:
            case GameSettingType.GlobalBitVarReadOnly_StealBtn:
            case GameSettingType.GlobalBitVarReadOnly_CoinBtn:
            case GameSettingType.GlobalBitVarReadOnly_BuriedBtn:
            case GameSettingType.GlobalBitVarReadOnly_LeaderBtn:
            case GameSettingType.GlobalBitVarReadOnly_LuckAnswerBtn:
            case GameSettingType.GlobalBitVarReadOnly_GuardCityBtn:
            case GameSettingType.GlobalBitVarReadOnly_HDBattle:
            case GameSettingType.GlobalBitVarReadOnly_NewYearAct:
            case GameSettingType.GlobalBitVarReadOnly_RebatePush:
            case GameSettingType.GlobalBitVarReadOnly_CrossServerBattle:
            case GameSettingType.GlobalBitVarReadOnly_CrossServerArena:
            case GameSettingType.GlobalBitVarReadOnly_FiveStar:
            case GameSettingType.GlobalBitVarReadOnly_GuildExpedition:
            case GameSettingType.GlobalBitVarReadOnly_PersonalityInfo:
            case GameSettingType.GlobalBitVarReadOnly_KingBattleAll:
            case GameSettingType.GlobalBitVarReadOnly_EscortGoods:
            case GameSettingType.GlobalBitVarReadOnly_PlayerTradeTax:
            case GameSettingType.GGlobalBitVarReadOnly_RechargeMore:
            case GameSettingType.GGlobalBitVarReadOnly_RechargeThirdPartyTab:
            case GameSettingType.GlobalBitVarReadOnly_Snowman:
            case GameSettingType.GlobalBitVarReadOnly_RPView:
            case GameSettingType.GlobalBitVarReadOnly_Screen:
            case GameSettingType.GlobalBitVarReadOnly_GuildBattle:
            case GameSettingType.GlobalBitVarReadOnly_Business_Fisrt:
            case GameSettingType.GlobalBitVarReadOnly_LBS:
            case GameSettingType.GlobalBitVarReadOnly_Notice:
            case GameSettingType.GlobalBitVarReadOnly_MoneyTree:
            case GameSettingType.GlobalBitVarReadOnly_Share:
            case GameSettingType.GlobalBitVarReadOnly_Vip:
            case GameSettingType.GlobalBitVarReadOnly_Floating:
            case GameSettingType.GlobalBitVarReadOnly_MallByLevel:
            {
            }break;
            #endregion
            #region PlayerBitVar
            // Player chat and team switches are only stored and signalled here.
            case GameSettingType.PlayerBitVar_RejectTeamRequest:
            case GameSettingType.PlayerBitVar_WorldChatMsg:
            case GameSettingType.PlayerBitVar_PrivateChatMsg:
            case GameSettingType.PlayerBitVar_TeamChatMsg:
            case GameSettingType.PlayerBitVar_GuildChatMsg:
            case GameSettingType.PlayerBitVar_SystemMsg:
            {

            }break;
            #endregion
        }
        // Fires for every accepted bit, including bits with no case above.
        Game.Sig.Setting.emit_RecvSettingInfoEX.Invoke(type);
    }

    //从Dict里更新
    public void ImplementServerDatas(ushort key, uint serverData)
    {

        // The raw value is stored under its key first, whatever the key.
        ContainerUtils.DictionaryAdd(gameSettingData, key, serverData);
        // Keys above 50000 are bit words: key * 32 is the first bit, so key 52300 covers bits
        // 1673600 to 1673631. Words whose first bit is below 1673600 are only stored.
        if (key > 50000)
        {
            uint firstFlagIndex = ((uint)(key * Setting_Switch_BitSize));
            //解析单个标
            if (firstFlagIndex >= (uint)GameSettingType.GlobalBitVarReadOnly_StartBit)
            {
                for (int i = 0; i < 32; ++i)
                {
                    uint t = (uint)(firstFlagIndex + i);
                    GameSettingType settingType = (GameSettingType)(firstFlagIndex + i);
                    uint enumModify = (serverData >> i) & 1;

                    // Each of the 32 bits goes through ImplementServerData, which stores it again
                    // into the same word and runs its handler, so one word raises 33 signals
                    // counting the one at the end.
                    ImplementServerData(settingType, enumModify);
                    
                        //VIP领取标记
                        uint vipRewardFirstFlag = (uint)GameSettingType.PlayerBitVarReadOnly_GetVipRewardByLV1;
                        // VIP reward flags cover 128 bits from 1936096, which are keys 60503 to
                        // 60506; each bit reaches VipManager as a bool.
                        if(t >= vipRewardFirstFlag && t < vipRewardFirstFlag+128){
                        Singleton<Common.VipManager>.Instance.AddRewardFlag(t,Convert.ToBoolean(enumModify));
                    }

                }
            }
        }
        else
        {
            //解析迭代标
            if (key >= (int)GameSettingType.ClientVar_Start && key <= (int)GameSettingType.ClientVar_End)
            {

                // The main style is a 0/1 switch; other client variables between 35001 and 50000
                // are only stored.
                if (key == (int)GameSettingType.ClientVar__MainStyle)
                {
					var mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
					if (mainPanel != null)
                    {
                        mainPanel.SetMainStyle(GetBoolValue(serverData));
					}
                }
            }
            // A daily info value starts the fresh-login check, which waits for an active scene if
            // there is none yet.
            if (key == (int)GameSettingType.ClientVar_DailyInfo)
            {
                CheckDailyOnline(0);
            }

            if(key == (int)GameSettingType.PlayerVarReadOnly_KoreaGift)
            {
				Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.GrowGift,00);
            }
        }
        // The key is cast to GameSettingType as it is, so listeners also receive word keys such as
        // 52300.
        Game.Sig.Setting.emit_RecvSettingInfoEX.Invoke((GameSettingType)key);
    }

    //位变量
    public void SwitchServerData(GameSettingType type, bool isOn ,bool doSaveToServer = true)
    {
        // ImplementServerData stores and applies the bit first; it ignores types below 1673600.
        this.ImplementServerData(type, isOn ? 1u : 0u);
		if(doSaveToServer)
        	SaveServerDataToServer((uint)type);
    }

    //多个变量
    public void SwitchServerData(ushort key, uint playerVar ,bool doSaveToServer = true)
    {
        // Plain variable: stored, then sent unless doSaveToServer is false.
        ContainerUtils.DictionaryAdd(gameSettingData, key, playerVar);
		if(doSaveToServer)
        	SaveServerDataToServer(key, playerVar);
    }


    public bool isSwitchOn(GameSettingType type)
    {
        return TryGetEnumIndexedServerDataFromDict_Bool((uint)type);
    }
    #endregion

    #region 设置赋值操作 serverdata setings operation
    //单独部分---初始化需要调用的方法
    public void SetUIShowHideVerify(uint value)
    {
        NoticePanel.SetShowByCommand(value);
    }

    //根据地图ID找到对应FirstEnterMap区域的枚举键
    private ushort GetMapIDEnumKey(int mapID)
    {
        // Map ids are offset from 40000, so map 101 uses key 40101.
        return (ushort)(GameSettingType.ClientVar_FirstEnterMap_Start + mapID);
    }
    //首次进入地图//
    public bool IsFirstEnterMapInfo(int mapID)
    {
        ushort enumID = GetMapIDEnumKey(mapID);
        // Only ids whose key stays below 50000 are checked; other maps report false.
        if (enumID < (ushort)GameSettingType.ClientVar_End)
        {
            uint value;
            TryGetServerDataFromDict(enumID, out value);
            // A map counts as first entered until its stored value is 1; a missing key reads 0, so
            // a new map reports true.
            return !GetBoolValue(value);
        }
        return false;
    }

    //保存首次进入地图数据
    public void SaveFirstEnterMapInfoToServer(int mapID, uint value = 1u)
    {
        // Stores and sends 1 by default, after which IsFirstEnterMapInfo returns false for that
        // map.
        ushort enumID = GetMapIDEnumKey(mapID);
        SwitchServerData(enumID, value);
    }

    //每日数据

    //检查是否是该周期的第一次,是同一个周期返回false
    private bool CheckIsNewData(GameSettingType DailyInfoType)
    {
        bool needUpdate = false;
        uint localdata = 0;
        

        // The stored value packs the last stamped day: day in bits 0 to 4, month in bits 5 to 8
        // and year from bit 9. A missing value is 0, and since a day is never 0, the first check
        // reports new.
        TryGetServerDataFromDict((ushort)DailyInfoType, out localdata);

        DateTime curTime = GameTime.GetCurDateTime;
        uint iYear = 0;
        uint iMonth = 0;
        uint iDay = 0;
        // Parsing the formatted fields yields plain numbers; "03" becomes 3.
        uint.TryParse(curTime.ToString("yyyy"), out iYear);
        uint.TryParse(curTime.ToString("MM"), out iMonth);
        uint.TryParse(curTime.ToString("dd"), out iDay);

        uint localYear = 0;
        uint localMonth = 0;
        uint localDay = 0;
        localDay = localdata & 0x0000001F;
        localMonth = (localdata >> 5) & 0x0000000F;
        localYear = (localdata >> 9);
        //每一天刷新都要这样做才能刷新数据
        if(iYear != localYear || iMonth != localMonth || iDay != localDay)
        {
            needUpdate = true;
        }
        return needUpdate;
    }

    private void SaveDailyInfoToServer(GameSettingType DailyInfoType)
    {
        DateTime _now = GameTime.GetCurDateTime;
        uint iYear = 0;
        uint iMonth = 0;
        uint iDay = 0;
        uint.TryParse(_now.ToString("yyyy"), out iYear);
        uint.TryParse(_now.ToString("MM"), out iMonth);
        uint.TryParse(_now.ToString("dd"), out iDay);

        uint data = 0;
        // Packs day | month << 5 | year << 9; day 15 and month 3 give 15 + 96 = 111 in the low
        // nine bits.
        data |= iDay;
        data |= iMonth << 5;
        data |= iYear << 9;
        // Stored locally first so CheckIsNewData sees today at once, then sent to the server.
        SaveServerDataToDict((ushort)DailyInfoType, data);
        SaveServerDataToServer((ushort)DailyInfoType, data);
    }

    private bool isFreshLogin()
    {
        return CheckIsNewData(GameSettingType.ClientVar_DailyInfo);
    }

    private void CheckFreshLogin(Scene mainScene)
    {
        if (mainScene != null)
        {
            // Nothing is stamped or opened on the CrossToLogin path.
            if (Client.gameLogicEnum != Client.GameLogicEnum.CrossToLogin)
            {

                // The stamp is written before any panel opens, so
                // CheckIsNewData(ClientVar_DailyInfo) reports false for the rest of the day.
                SaveDailyInfoToServer(GameSettingType.ClientVar_DailyInfo);
                LocalPlayer localPlayer = mainScene.GetLocalPlayer();
                Cfgmapsetting _setting = Cfgmapsetting.Get(mainScene.mapId);
                // Panels open only for the local player, and only on maps whose config type is 0.
                if (localPlayer != null && localPlayer.IsLocal() && _setting != null
                    && _setting.type == 0)
                {
                    if (NoticePanel.CanAutoOpen(localPlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID).ToString())
                     && localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level) >= NoticePanel.autoShowLevel)
                    {
                        NoticePanel.OpenPanel(1);
                    }

                    if (OperationActivity.OperationActivityManager.Instance.GetDataByType(OperationActivity.OperationActivityType.OnlinePromotion) != null)
                    {
                        // Returns before RequestBusinessInfo when the promotion exists but its
                        // first-recharge bit is not on.
                        if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Business_Fisrt))
                            return;
                        OperationActivity.CashGiftPanel.OpenCashPanel(true);
                    }
                    OperationActivity.OperationActivityManager.Instance.RequestBusinessInfo(OperationActivity.OperationActivityType.GrowthFundActive);
                }

            }
        }
    }

    public void CheckDailyOnline(int mapID)
    {
        // Waits for an active scene: without one it subscribes itself to scene entry, removing
        // first so this path leaves a single subscription, and returns; with one it unsubscribes
        // and runs the check.
        Scene mainScene = WorldState.activeScene;
        if (mainScene == null)
        {
            Sig.scene.slot_EnterScene -= CheckDailyOnline;
            Sig.scene.slot_EnterScene += CheckDailyOnline;
            return;
        }
        Sig.scene.slot_EnterScene -= CheckDailyOnline;
        CheckFreshLogin(mainScene);
    }

    //检查是否能够膜拜国王//
    public bool CanDoKingWorsip()
    {
        // True when no worship has been stamped for today.
        return CheckIsNewData(GameSettingType.ClientVar_DailyInfo_ArenaKingWorship);
    }

    public void SaveKingWorshipedData()
    {
        SaveDailyInfoToServer(GameSettingType.ClientVar_DailyInfo_ArenaKingWorship);
    }
    //传送点使用时间CoolDown
    public uint GetLastTeleportTime()
    {
        uint time = 0;
        TryGetServerDataFromDict((ushort)GameSettingType.ClientVar_MapTeleportData, out time);
        return time;
    }

    public void SaveLastTeleportTime(uint lastTeleportTime)
    {
        // Stored and sent as a plain value.
        SwitchServerData((ushort)GameSettingType.ClientVar_MapTeleportData, lastTeleportTime);
    }

    //获取当前服务器时间//
    public uint GetCurrentServerTime()
    {
        try
        {
            // Seconds from the Unix epoch to GameTime's current time, truncated to uint; 0 if the
            // calculation throws.
            DateTime samp = new DateTime(1970, 1, 1);
            DateTime now = GameTime.GetCurDateTime;
            TimeSpan ts = now.Subtract(samp);
            return (uint)ts.TotalSeconds;
        }
        catch (Exception)
        {
            ULogFile.sharedInstance.LogWarning("GetCurrentServerTime From 1970, 1, 1  Failed");
        }
        return 0;
    }

    public static void InitBaseSubmitServerInfo(string areaID, string areaName)
    {
        // The area name goes through Cfgserverstrings.ParseNotice before it is passed on.
        PlatformInterface.SetAreaInfo(areaID, Cfgserverstrings.ParseNotice(areaName));
    }

    //数据上报//
    public static void SubmitExtendData(LocalPlayer lp)
    {
        try
        {
            if (lp != null && lp.props != null)
            {
                // Reports the account, level and server label, then gold, role and guild to
                // PlatformInterface; any exception is logged and not rethrown.
                TalkingDataInterface.tdgaSetAccount(Singleton<LoginLogic>.Instance.loginInfo.accountID.ToString());
                TalkingDataInterface.tdgaSetAccountType();
                TalkingDataInterface.tdgaSetAccountName(Singleton<LoginLogic>.Instance.loginInfo.accountName);
                SubmitExtendData_Level(lp, true);
                ServerListLauncher.LSInfo serverInfo = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo;
                // Without a selected server the last login server id is used and the label is that
                // id alone; otherwise the label is "id_name".
                string serverId = serverInfo == null ? PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID) : serverInfo.serverid;
                TalkingDataInterface.tdgaSetGameServer(serverInfo == null ? serverId : string.Format("{0}_{1}", serverId, serverInfo.name));

                if (serverInfo != null)
                {
                    InitBaseSubmitServerInfo(serverInfo.serverid, serverInfo.name);
                }

                PlatformInterface.SetGameGoldBalance(lp.props.GetBaseProp<Int32>(RolebaseAttribute.BindGold));
                // Player force is read as a UInt64 and cast down to int.
                PlatformInterface.SetRoleInfo(lp.GetProp_Name()
                    , lp.GetProp_RoleID()
                    , lp.GetProp_Career().ToString()
                    , (int)lp.props.GetBaseProp<UInt64>(RolebaseAttribute.PriProp_PlayerForce)
                    , lp.props.GetBaseProp<Int32>(RolebaseAttribute.Diamond)
                    , lp.GetProp_Level());
                PlatformInterface.SetGameUnionName(lp.props.GetBaseProp<String>(RolebaseAttribute.GuildName));
            }
            else
            {
                ULogFile.sharedInstance.LogErrorEx("RunningLog", "SubmitExtendData FAILED : LocalPlayer Not Inited");
            }
        }
        catch (Exception e)
        {
            ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("SubmitExtendData FAILED : error:{0}", e));
        }
    }

    public static void SubmitExtendData_Level(Player localPlayer, bool firstLogin = false)
    {
        try
        {
            LocalPlayer p_localplayer = localPlayer as LocalPlayer;
            if (p_localplayer != null)
            {
                TalkingDataInterface.tdgaSetLevel(p_localplayer.GetProp_Level());
            }
        }
        catch (Exception e)
        {
            ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("SubmitExtendData_Level FAILED : error:{0}", e));
        }
    }

    public static void SubmitExtendData_SetGameUnionName(Character owner, RolebaseAttribute type, string name)
    {
        // Only guild name changes of the local player are reported.
        if (type == RolebaseAttribute.GuildName && owner.IsLocalPlayer() && owner is LocalPlayer)
        {
            PlatformInterface.SetGameUnionName(name);
        }
    }

    /// <summary>
    /// Builds and applies the local settings cache.
    /// </summary>
    public override void Initialize()
    {
        InitGameSettingLocalData();
    }
    /// <summary>
    /// Clears the local cache, revive data and server values; also reached on quit to login through
    /// DestroyMe.
    /// </summary>
    public override void Uninitialize()
    {
        UnInitGameSettingLocalData();
        UnInitGameSettingServerDataDice();
    }

    public static void DestroyMe()
    {
        GameSettingData.Instance.Uninitialize();
    }
    #endregion

    //--------------------------- 手机Game设置代码分界线 --------------------------------------
    public void OnUpdate(float deltaTime)
    {
        // Nothing happens until ResetQualityLevel has created the clock. After that the frame rate
        // is sampled every frame, and the cull profile is picked again when the interval ends.
        if (m_updateInterval != null)
        {
            m_updateInterval.UpdateFPS(deltaTime);
            if (m_updateInterval.TimesUp(deltaTime))
            {
                UpdateFPSInfo(m_updateInterval.fps);
            }
        }
    }



    #region 数据结构
    /// <summary>
    /// 设置枚举
    /// </summary>
    public enum GameSettingType
    {
        /// <summary>
        /// Plain variable ranges; values here are stored in gameSettingData under their own number.
        /// </summary>
        GlobalVarReadOnly_Start = 10001,

		GlobalVarReadOnly_End = 15000,

		WorldVarReadOnly_Start = 15001,

		WorldVarReadOnly_End = 20000,

		PlayerVar_Start = 20001,

		PlayerVar_End = 25000,

		//新增只读Var
		PlayerVarReadOnly_Start = 25001,
		PlayerVarReadOnly_AccLoginDay = 25002,     //累计登陆天数
        PlayerVarReadOnly_WorldBossDamage = 25003,
        PlayerVarReadOnly_WorldBossDamage_ExpireDateTime = 25004,
        PlayerVarReadOnly_AccCharge = 25008,		//累计充值
        PlayerVarReadOnly_GetAccChargePrizeLevel = 25009, //累计充值领取状态
		PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay = 25010, // 充值卡等级和当天领取奖励标记
		PlayerVarReadOnly_ChargeCardBeginTime = 25011,           // 充值开始时间
		PlayerVarReadOnly_ChargeCardEndTime = 25012,           // 充值卡结束时间
        PlayerVarReadOnly_BitFlag = 25013,            //标志
        PlayerVarReadOnly_KoreaGift = 25014,          //超级钻石礼包
		PlayerVarReadOnly_BeBlackCount = 25015,           // 被本公会拉入黑名单数量
        PlayerVarReadOnly_BeLike = 25016,
        PlayerVarReadOnly_RatLongitudeHT = 25017,
        PlayerVarReadOnly_RatLatitudeHT = 25018,

        //雪人赠送次数 下标
        PlayerVarReadOnly_SnowmanGift = 25019,
        PlayerVarReadOnly_SnowmanGiftLastTime = 25020,

        PlayerVarReadOnly_AccLoginDayAll = 25021,//累计登陆天数
        PlayerVarReadOnly_CrossActivityAlive_Time = 25022, //最后领取奖励时间
        PlayerVarReadOnly_CrossActivityAlive_Count = 25023, // 这周期的领取次数
        SGST_HongDianRechargeMoney = 25024,
        SGST_HongDianDaysBitMap = 25025,

        PlayerVarReadOnly_End = 30000,
        

        //客户端变量 35001-50000
        ClientVar_Start = 35001,
		ClientVar_AutoHeal_ItemID = 35002,			//自动恢复物品使用
		ClientVar_AutoHeal_HP_PerSystemMsg = 35003,
		ClientVar__MainStyle = 35004,				// 主界面风格 MainPanel.SetMainStyle
		ClientVar_DailyInfo = 35005,				// 协助客户端每日数据如福利系统 每日充值
		ClientVar_MapTeleportData = 35006,			// 传送陷阱数据
		ClientVar_FirestEnterInstance114 = 35007,	// 无尽深渊
		ClientVar_FirestEnterInstance101 = 35008,	// 进入地狱深渊数据
        ClientVar_DailyInfo_ArenaKingWorship = 35009,	// 国王像膜拜
        ClientVar_ScreenPlayerNumber = 35010,	//屏蔽玩家数量

        /// <summary>
        /// Map keys run from 40000 plus the map id up to ClientVar_End.
        /// </summary>
        ClientVar_FirstEnterMap_Start = 40000,      //首次进入地图


        ClientVar_End = 50000,

        /// <summary>
        /// Bit indices start here, and each range maps to word keys of index / 32: global bits
        /// 1673600..1705600 use keys 52300..53300, and world bits 1712000..1744000 use
        /// 53500..54500.
        /// </summary>
        GlobalBitVarReadOnly_StartBit = 1673600,
		GlobalBitVarReadOnly_Hide_QQ = 1673601,
        GlobalBitVarReadOnly_Hide_ActiveCode = 1673602,             // 激活码按钮
        GlobalBitVarReadOnly_Hide_MobileBind = 1673603,             // 绑定手机

        GlobalBitVarReadOnly_Hide_ManualUpdate = 1673604,
        GlobalBitVarReadOnly_Hide_Rank = 1673605,
        GlobalBitVarReadOnly_Hide_BugReport = 1673606,
        GlobalBitVarReadOnly_Hide_LuckyDraw = 1673607,
        GlobalBitVarReadOnly_Hide_ChargeButton = 1673608,
        GlobalBitVarReadOnly_Hide_Daily_AccCharge = 1673609,  //每日累计充值
        GlobalBitVarReadOnly_Hide_GameResourceUpdate = 1673610,
        GlobalBitVarReadOnly_Hide_TransButton = 1673611,
        GlobalBitVarReadOnly_Hide_MonWelfare = 1673612,  //月卡福利
        GlobalBitVarReadOnly_Lottery = 1673613,          //抽一抽
        GlobalBitVarReadOnly_RechargeActivity = 1673614, //充值活动

        GlobalBitVarReadOnly_Darkness = 1673615,
        GlobalBitVarReadOnly_PetBattle = 1673616,
        GlobalBitVarReadOnly_WelfareBtn = 1673617, //福利按钮
        GlobalBitVarReadOnly_ShopBtn = 1673618,  //商店按钮
        GlobalBitVarReadOnly_SecretShopBtn = 1673619, //神秘商店按钮
        GlobalBitVarReadOnly_RiftBtn = 1673620,
        GlobalBitVarReadOnly_StealBtn = 1673621,
        GlobalBitVarReadOnly_CoinBtn = 1673622,
        GlobalBitVarReadOnly_BuriedBtn = 1673623,
        GlobalBitVarReadOnly_LeaderBtn = 1673624,
        GlobalBitVarReadOnly_LuckAnswerBtn = 1673625,
        GlobalBitVarReadOnly_GuardCityBtn = 1673626,
        GlobalBitVarReadOnly_CloseAfterUpdate = 1673627,
        GlobalBitVarReadOnly_HDBattle = 1673628,
        GlobalBitVarReadOnly_NewYearAct = 1673629,
        GlobalBitVarReadOnly_GrowUp = 1673630,
        GlobalBitVarReadOnly_RebatePush = 1673631,
        GlobalBitVarReadOnly_CrossServerBattle = 1673632,
        GlobalBitVarReadOnly_CrossServerArena = 1673633,
        GlobalBitVarReadOnly_FaceBook = 1673634,
        GlobalBitVarReadOnly_FiveStar = 1673635,
        GlobalBitVarReadOnly_GuildExpedition = 1673636,
        GlobalBitVarReadOnly_PersonalityInfo = 1673637,
        GlobalBitVarReadOnly_KingBattleAll = 1673638,
        GlobalBitVarReadOnly_EscortGoods = 1673639,
        GlobalBitVarReadOnly_equipStar = 1673640,
        GlobalBitVarReadOnly_playerWing = 1673641,
        GlobalBitVarReadOnly_PlayerRune = 1673642,
        GlobalBitVarReadOnly_WeddingSite = 1673643,
        GlobalBitVarReadOnly_PlayerTradeTax = 1673644,
		GGlobalBitVarReadOnly_Hide_LOTTERY_SYS = 1673645,
		GGlobalBitVarReadOnly_RechargeMore = 1673646,
        GGlobalBitVarReadOnly_RechargeThirdPartyTab = 1673647,
        GlobalBitVarReadOnly_Snowman = 1673648,
        GlobalBitVarReadOnly_Trade = 1673649,
        GlobalBitVarReadOnly_RPView = 1673650,
        GlobalBitVarReadOnly_Screen = 1673651,
        GlobalBitVarReadOnly_GuildBattle = 1673652,
        GlobalBitVarReadOnly_Business_FirstRecharge = 1673653,  //首次充值活动
        GlobalBitVarReadOnly_Business_GrowUpActive = 1673654,  //成长基金主活动
        GlobalBitVarReadOnly_Business_GrowUpGet = 1673655,  //成长基金领奖活动
        GlobalBitVarReadOnly_Business_Accumulate = 1673656,  //累计充值活动
        GlobalBitVarReadOnly_Business_Consume = 1673657,  //累计消费活动
        GlobalBitVarReadOnly_Business_CashGift = 1673658,  //钻石礼包
        GlobalBitVarReadOnly_Business_DayGift = 1673659,  //每日礼包
        GlobalBitVarReadOnly_Business_Fisrt = 1673660,  //首充活动
        GlobalBitVarReadOnly_Business_DialDiamond = 1673661,  //钻石转盘活动
        GlobalBitVarReadOnly_Business_DialBindDiamond = 1673662,  //钻石转盘活动
        GlobalBitVarReadOnly_LBS = 1673663,  //LBS
        GlobalBitVarReadOnly_Notice = 1673664,  //公告
        GlobalBitVarReadOnly_MallRecharge = 1673665,//商城充值
        GlobalBitVarReadOnly_RedEnvelope = 1673666,  //领取红包
        GlobalBitVarReadOnly_MoneyTree = 1673667,  //摇钱树
        GlobalBitVarReadOnly_Share = 1673668,  //分享
        GlobalBitVarReadOnly_Vip	= 1673669,  //vip
        GlobalBitVarReadOnly_Floating = 1673670,  //蓝色浮标
        GlobalBitVarReadOnly_MallByLevel = 1673671,  //商店等级限制
        GlobalBitVarReadOnly_CollectionWords = 1673672,  //收集文字
        GlobalBitVarReadOnly_GroupBuy = 1673673,  //团购
        GlobalBitVarReadOnly_Business_Accumulate2 = 1673674,  //荣耀褒奖
        GlobalBitVarReadOnly_EndBit = 1705600,


        //世界变量
		WorldBitVarReadOnly_StartBit = 1712000,


        WorldBitVarReadOnly_EndBit = 1744000,


        //玩家可设变量
        PlayerBitVar_StartBit = 1769600,
		/// <summary>
		/// Player bits 1769600..1929600 use keys 55300..60300.
		/// </summary>
		PlayerBitVar_OnlyReceiveFriendMail = 1769601,			// 只接受好友邮件
		PlayerBitVar_RejectTeamRequest = 1769602,
		PlayerBitVar_WorldChatMsg = 1769603,
		PlayerBitVar_PrivateChatMsg = 1769604,
		PlayerBitVar_TeamChatMsg = 1769605,
		PlayerBitVar_GuildChatMsg = 1769606,
		PlayerBitVar_SystemMsg = 1769607,
        PlayerBitVar_Horn = 1769608,            // 世界喇叭
        PlayerBitVar_RobitAnswer = 1769609,     // 答题

        PlayerBitVar_EndBit = 1929600,


        //玩家只读变量
        PlayerBitVarReadOnly_StartBit = 1936000,
        /// <summary>
        /// Read-only player bits 1936000..2096000 use keys 60500..65500, which still fit in a
        /// ushort.
        /// </summary>
        PlayerBitVarReadOnly_SignPrize1 = 1936001,//第一天补签
        PlayerBitVarReadOnly_SignPrize2 = 1936002,
        PlayerBitVarReadOnly_SignPrize3 = 1936003,
        PlayerBitVarReadOnly_SignPrize4 = 1936004,
        PlayerBitVarReadOnly_SignPrize5 = 1936005,
        PlayerBitVarReadOnly_SignPrize6 = 1936006,
        PlayerBitVarReadOnly_SignPrize7 = 1936007,
        PlayerBitVarReadOnly_BindPhonePrize = 1936008,//绑定手机领取奖励


        /// <summary>
        /// Sixteen levels are listed, while ImplementServerDatas forwards 128 bits from this one to
        /// VipManager.
        /// </summary>
        PlayerBitVarReadOnly_GetVipRewardByLV1 = 1936096,
        PlayerBitVarReadOnly_GetVipRewardByLV2 = 1936097,
        PlayerBitVarReadOnly_GetVipRewardByLV3 = 1936098,
        PlayerBitVarReadOnly_GetVipRewardByLV4 = 1936099,
        PlayerBitVarReadOnly_GetVipRewardByLV5 = 1936100,
        PlayerBitVarReadOnly_GetVipRewardByLV6 = 1936101,
        PlayerBitVarReadOnly_GetVipRewardByLV7 = 1936102,
        PlayerBitVarReadOnly_GetVipRewardByLV8 = 1936103,
        PlayerBitVarReadOnly_GetVipRewardByLV9 = 1936104,
        PlayerBitVarReadOnly_GetVipRewardByLV10 = 1936105,
        PlayerBitVarReadOnly_GetVipRewardByLV11 = 1936106,
        PlayerBitVarReadOnly_GetVipRewardByLV12 = 1936107,
        PlayerBitVarReadOnly_GetVipRewardByLV13 = 1936108,
        PlayerBitVarReadOnly_GetVipRewardByLV14 = 1936109,
        PlayerBitVarReadOnly_GetVipRewardByLV15 = 1936110,
        PlayerBitVarReadOnly_GetVipRewardByLV16 = 1936111,

        PlayerBitVarReadOnly_EndBit = 2096000,
    }

    /// <summary>
    /// Server switches of the daily activities (global read-only bits). Where GameSettingType has
    /// the bit of the same activity, that bit is used; no message or table here gives the others,
    /// so they follow after GlobalBitVarReadOnly_Business_Accumulate2 and match no other bit.
    /// </summary>
    public enum ServerEnumIndex : uint
    {
        /// <summary>
        /// Follows the last listed global bit, so this is 1673675 and the next five are 1673676 to
        /// 1673680.
        /// </summary>
        FACTIONHUNTINGOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_Business_Accumulate2 + 1,
        GOLEMDOOROPEN,
        MAGICBATTLEFIELDOPEN,
        IRONMOUNTAINCAVEROPEN,
        WORLDBOSSOPEN,
        FIGHTOPEN,
        QUESTIONOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_LuckAnswerBtn,
        DEFENDSACREDLANDOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_GuardCityBtn,
        NEWYEARMISSIONOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_NewYearAct,
        CROSSSERVERBATTLEOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_CrossServerBattle,
        CROSSSERVERARENAOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_CrossServerArena,
        GOLDESCORTSOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_EscortGoods,
        GUIDESNOWMANOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_Snowman,
        PETOPEN = (uint)GameSettingType.GlobalBitVarReadOnly_PetBattle,
        NEWGUILDBATTLE = (uint)GameSettingType.GlobalBitVarReadOnly_GuildBattle,
    }


    /*Dialog confirm box strings enum*/
    public enum MessageBoxLevel
    {
        //World Notice
        MessageBox_Tips = 588,
        MessageBox_Disconnect = 599,
        MessageBox_Reconnecting = 598,
        MessageBox_ChangeGSLine = 597,
        MessageBox_QuitGame = 1510
    }

    public enum GameSettingLocalSave
    {
        /// <summary>
        /// Values run 0..20 without gaps and Count is 21; InitGameSettingLocalEnum and
        /// SwitchLocalData rely on that, and the member names are the PlayerPrefs keys.
        /// </summary>
        GameSetting_EffectLOD_Scene = 0,				//场景特效画质LOD设置

        GameSetting_EffectLOD_Skill = 1,				//技能特效质量

        GameSetting_PlayerShowMaximum_abandon = 2,	//预览画面最大显示角色数

        GameSetting_OtherEffectMaximum = 3,			//玩家特效水平

        GameSetting_rpModelReplace = 4,				//玩家画面替代设定

        Player_SoundEffect = 5,						//声音效果

        Player_Music = 6,							//音乐设置

        Player_OtherPlayerPets = 7,					//宠物预留功能

        Player_PushMsg = 8,							//推送消息

        Player_FilmQuality = 9,						//全局画面质量

        Player_OtherPlayerNames = 10,				//其他玩家名字

        Player_OtherPlayerSpecialEffects = 11,		//其他玩家特效设定

        Player_ScreenShaking = 12,					//镜头震动效果设定

        Player_ShowAllPlayers = 13,					//屏蔽所有玩家功能设定

        Player_MonsterBlood = 14,					//怪物血条开关设置

        Player_DayNight = 15,						//昼夜状态设置

        Player_PowerSavingMode = 16,					//省电模式

        GameSetting_ScreenResolution = 17,				//分辨率

        Player_ChooseTarget = 18,						//选择目标方式

        Player_Music_vol = 19,							//背景音音量

        Player_Sound_vol = 20,							//音效音量

        /// <summary>
        /// Not a setting: the number of keys above.
        /// </summary>
        Count = 21,
    };
    #endregion
}
