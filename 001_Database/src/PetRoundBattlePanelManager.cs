/*
 * A singleton that connects the pet round-battle signals to PetRoundBattlePanel's static handlers.
 * Initialize subscribes seven slots, and Uninitialize removes the same seven. m_inited makes
 * repeated calls to either method do nothing, so a handler is never added twice or removed without
 * having been added.
 */
using UnityEngine;
using Locale;
using MountAndPet;
using Common;


public class PetRoundBattlePanelManager : Singleton<PetRoundBattlePanelManager>
{

    /// <summary>
    /// Set by Initialize and cleared by Uninitialize, so only alternating calls take effect.
    /// </summary>
    bool m_inited = false;
    public override void Initialize()
    {
        if (!m_inited)
        {
            m_inited = true;

            Game.Sig.PetRoundBattle.slot_PetBattleSequence += PetRoundBattlePanel.OnPetBattleSequence;
            Game.Sig.PetRoundBattle.slot_PetMove += PetRoundBattlePanel.OnPetMove;
            Game.Sig.PetRoundBattle.slot_PetUseSkill += PetRoundBattlePanel.OnPetUseSkill;
            Game.Sig.PetRoundBattle.slot_PetBeAttack += PetRoundBattlePanel.OnPetBeAttack;
            Game.Sig.PetRoundBattle.slot_PetBattleOver += PetRoundBattlePanel.OnPetBattleOver;
            Game.Sig.PetRoundBattle.slot_PetBattleTurn += PetRoundBattlePanel.OnPetBattleRoundTurn;
            Game.Sig.PetRoundBattle.slot_BeAttackPets += PetRoundBattlePanel.OnBeAttackPets;
        }
    }
    /// <summary>
    /// The removals must stay in step with the additions in Initialize. A slot added there but not
    /// removed here would keep its handler after Uninitialize.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_inited)
        {
            m_inited = false;

            Game.Sig.PetRoundBattle.slot_PetBattleSequence -= PetRoundBattlePanel.OnPetBattleSequence;
            Game.Sig.PetRoundBattle.slot_PetMove -= PetRoundBattlePanel.OnPetMove;
            Game.Sig.PetRoundBattle.slot_PetUseSkill -= PetRoundBattlePanel.OnPetUseSkill;
            Game.Sig.PetRoundBattle.slot_PetBeAttack -= PetRoundBattlePanel.OnPetBeAttack;
            Game.Sig.PetRoundBattle.slot_PetBattleOver -= PetRoundBattlePanel.OnPetBattleOver;
            Game.Sig.PetRoundBattle.slot_PetBattleTurn -= PetRoundBattlePanel.OnPetBattleRoundTurn;
            Game.Sig.PetRoundBattle.slot_BeAttackPets -= PetRoundBattlePanel.OnBeAttackPets;
        }
    }
}
