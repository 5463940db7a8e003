namespace Game
{
    //SigGourd
    public class PetRoundBattle_SigGroup
    {
        //触发
        public SigDef.BeAttackPets emit_BeAttackPets { get { return _onBeAttackPets; } }
        public SigDef.PetBattleOver emit_PetBattleOver { get { return _onPetBattleOver; } }
        public SigDef.PetBattleSceneQuit emit_PetBattleSceneQuit { get { return _onPetBattleSceneQuit; } }
        public SigDef.PetBattleSequence emit_PetBattleSequence { get { return _onPetBattleSequence; } }
        public SigDef.PetBattleTurn emit_PetBattleTurn { get { return _onPetBattleTurn; } }
        public SigDef.PetBeAttack emit_PetBeAttack { get { return _onPetBeAttack; } }
        public SigDef.PetMove emit_PetMove { get { return _onPetMove; } }
        public SigDef.PetUseSkill emit_PetUseSkill { get { return _onPetUseSkill; } }

        //监听
        public event SigDef.BeAttackPets slot_BeAttackPets
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onBeAttackPets == SigDef.dummy_handle_BeAttackPets)
                {
                    _onBeAttackPets = value;
                }
                else
                {
                    _onBeAttackPets += value;
                }
            }
            remove
            {
                _onBeAttackPets -= value;
                // The default comes back after the last listener leaves, so emit_BeAttackPets stays callable.
                if (_onBeAttackPets == null)
                {
                    _onBeAttackPets = SigDef.dummy_handle_BeAttackPets;
                }
            }
        }

        public event SigDef.PetBattleOver slot_PetBattleOver
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetBattleOver == SigDef.dummy_handle_PetBattleOver)
                {
                    _onPetBattleOver = value;
                }
                else
                {
                    _onPetBattleOver += value;
                }
            }
            remove
            {
                _onPetBattleOver -= value;
                // The default comes back after the last listener leaves, so emit_PetBattleOver stays callable.
                if (_onPetBattleOver == null)
                {
                    _onPetBattleOver = SigDef.dummy_handle_PetBattleOver;
                }
            }
        }

        public event SigDef.PetBattleSceneQuit slot_PetBattleSceneQuit
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetBattleSceneQuit == SigDef.dummy_handle_PetBattleSceneQuit)
                {
                    _onPetBattleSceneQuit = value;
                }
                else
                {
                    _onPetBattleSceneQuit += value;
                }
            }
            remove
            {
                _onPetBattleSceneQuit -= value;
                // The default comes back after the last listener leaves, so emit_PetBattleSceneQuit stays callable.
                if (_onPetBattleSceneQuit == null)
                {
                    _onPetBattleSceneQuit = SigDef.dummy_handle_PetBattleSceneQuit;
                }
            }
        }

        public event SigDef.PetBattleSequence slot_PetBattleSequence
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetBattleSequence == SigDef.dummy_handle_PetBattleSequence)
                {
                    _onPetBattleSequence = value;
                }
                else
                {
                    _onPetBattleSequence += value;
                }
            }
            remove
            {
                _onPetBattleSequence -= value;
                // The default comes back after the last listener leaves, so emit_PetBattleSequence stays callable.
                if (_onPetBattleSequence == null)
                {
                    _onPetBattleSequence = SigDef.dummy_handle_PetBattleSequence;
                }
            }
        }

        public event SigDef.PetBattleTurn slot_PetBattleTurn
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetBattleTurn == SigDef.dummy_handle_PetBattleTurn)
                {
                    _onPetBattleTurn = value;
                }
                else
                {
                    _onPetBattleTurn += value;
                }
            }
            remove
            {
                _onPetBattleTurn -= value;
                // The default comes back after the last listener leaves, so emit_PetBattleTurn stays callable.
                if (_onPetBattleTurn == null)
                {
                    _onPetBattleTurn = SigDef.dummy_handle_PetBattleTurn;
                }
            }
        }

        public event SigDef.PetBeAttack slot_PetBeAttack
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetBeAttack == SigDef.dummy_handle_PetBeAttack)
                {
                    _onPetBeAttack = value;
                }
                else
                {
                    _onPetBeAttack += value;
                }
            }
            remove
            {
                _onPetBeAttack -= value;
                // The default comes back after the last listener leaves, so emit_PetBeAttack stays callable.
                if (_onPetBeAttack == null)
                {
                    _onPetBeAttack = SigDef.dummy_handle_PetBeAttack;
                }
            }
        }

        public event SigDef.PetMove slot_PetMove
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetMove == SigDef.dummy_handle_PetMove)
                {
                    _onPetMove = value;
                }
                else
                {
                    _onPetMove += value;
                }
            }
            remove
            {
                _onPetMove -= value;
                // The default comes back after the last listener leaves, so emit_PetMove stays callable.
                if (_onPetMove == null)
                {
                    _onPetMove = SigDef.dummy_handle_PetMove;
                }
            }
        }

        public event SigDef.PetUseSkill slot_PetUseSkill
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPetUseSkill == SigDef.dummy_handle_PetUseSkill)
                {
                    _onPetUseSkill = value;
                }
                else
                {
                    _onPetUseSkill += value;
                }
            }
            remove
            {
                _onPetUseSkill -= value;
                // The default comes back after the last listener leaves, so emit_PetUseSkill stays callable.
                if (_onPetUseSkill == null)
                {
                    _onPetUseSkill = SigDef.dummy_handle_PetUseSkill;
                }
            }
        }

        //数据
        private SigDef.BeAttackPets _onBeAttackPets = new SigDef.BeAttackPets(SigDef.dummy_handle_BeAttackPets);
        private SigDef.PetBattleOver _onPetBattleOver = new SigDef.PetBattleOver(SigDef.dummy_handle_PetBattleOver);
        private SigDef.PetBattleSceneQuit _onPetBattleSceneQuit = new SigDef.PetBattleSceneQuit(SigDef.dummy_handle_PetBattleSceneQuit);
        private SigDef.PetBattleSequence _onPetBattleSequence = new SigDef.PetBattleSequence(SigDef.dummy_handle_PetBattleSequence);
        private SigDef.PetBattleTurn _onPetBattleTurn = new SigDef.PetBattleTurn(SigDef.dummy_handle_PetBattleTurn);
        private SigDef.PetBeAttack _onPetBeAttack = new SigDef.PetBeAttack(SigDef.dummy_handle_PetBeAttack);
        private SigDef.PetMove _onPetMove = new SigDef.PetMove(SigDef.dummy_handle_PetMove);
        private SigDef.PetUseSkill _onPetUseSkill = new SigDef.PetUseSkill(SigDef.dummy_handle_PetUseSkill);
    }
}
