/*
 * Holds one shared instance of every signal group in a static field named after the group, so any
 * code reaches a channel through Sig plus the group name. The fields are readonly, so each group
 * object is fixed for the life of the program, while the subscriptions held inside each group can
 * still change. No group depends on another here, and there is no setup call to make before use.
 */
namespace Game
{
    /// <summary>
    /// The signal hub: one instance of each *_SigGroup, under the name its callers use
    /// (Sig.scene.slot_EnterScene += ..., Sig.scene.emit_EnterScene(...)).
    /// </summary>
    public static class Sig
    {
        /// <summary>
        /// The static initializer creates all groups together, before any field of Sig is first
        /// read, so touching any one group builds them all.
        /// </summary>
        public static readonly buff_SigGroup buff = new buff_SigGroup();
        public static readonly Chat_SigGroup Chat = new Chat_SigGroup();
        public static readonly Cmd_SigGroup Cmd = new Cmd_SigGroup();
        public static readonly Copy_SigGroup Copy = new Copy_SigGroup();
        public static readonly CustomEvent_SigGroup CustomEvent = new CustomEvent_SigGroup();
        public static readonly diamond_SigGroup diamond = new diamond_SigGroup();
        public static readonly Download_SigGroup Download = new Download_SigGroup();
        public static readonly entity_SigGroup entity = new entity_SigGroup();
        public static readonly fashion_SigGroup fashion = new fashion_SigGroup();
        public static readonly FingerEvent_SigGroup FingerEvent = new FingerEvent_SigGroup();
        public static readonly Friend_SigGroup Friend = new Friend_SigGroup();
        public static readonly GameAnalysis_SigGroup GameAnalysis = new GameAnalysis_SigGroup();
        public static readonly GameData_SigGroup GameData = new GameData_SigGroup();
        public static readonly goods_SigGroup goods = new goods_SigGroup();
        public static readonly InputPriority_SigGroup InputPriority = new InputPriority_SigGroup();
        public static readonly Map_SigGroup Map = new Map_SigGroup();
        public static readonly mission_SigGroup mission = new mission_SigGroup();
        public static readonly monster_SigGroup monster = new monster_SigGroup();
        public static readonly Mount_SigGroup Mount = new Mount_SigGroup();
        public static readonly MountAndPet_SigGroup MountAndPet = new MountAndPet_SigGroup();
        public static readonly Net_SigGroup Net = new Net_SigGroup();
        public static readonly NetCondition_SigGroup NetCondition = new NetCondition_SigGroup();
        public static readonly npc_SigGroup npc = new npc_SigGroup();
        public static readonly OperatorActivity_SigGroup OperatorActivity = new OperatorActivity_SigGroup();
        public static readonly pet_SigGroup pet = new pet_SigGroup();
        public static readonly PetRoundBattle_SigGroup PetRoundBattle = new PetRoundBattle_SigGroup();
        /// <summary>
        /// C# names are case-sensitive, so player and Player are two distinct fields of two
        /// different group types, and each keeps its own listeners.
        /// </summary>
        public static readonly player_SigGroup player = new player_SigGroup();
        public static readonly Player_SigGroup Player = new Player_SigGroup();
        public static readonly property_SigGroup property = new property_SigGroup();
        public static readonly QA_SigGroup QA = new QA_SigGroup();
        public static readonly Rank_SigGroup Rank = new Rank_SigGroup();
        public static readonly scene_SigGroup scene = new scene_SigGroup();
        public static readonly Setting_SigGroup Setting = new Setting_SigGroup();
        public static readonly skill_SigGroup skill = new skill_SigGroup();
        /// <summary>
        /// Inside Sig, the simple name System refers to this field rather than the namespace. Code
        /// added to this class must write global::System to reach the framework.
        /// </summary>
        public static readonly System_SigGroup System = new System_SigGroup();
        public static readonly task_SigGroup task = new task_SigGroup();
        public static readonly Team_SigGroup Team = new Team_SigGroup();
        /// <summary>
        /// Time likewise hides any outer type named Time within Sig.
        /// </summary>
        public static readonly Time_SigGroup Time = new Time_SigGroup();
        public static readonly trade_SigGroup trade = new trade_SigGroup();
        public static readonly UI_SigGroup UI = new UI_SigGroup();
    }
}
