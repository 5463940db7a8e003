namespace Game
{
    //SigGourd
    public class Team_SigGroup
    {
        //触发
        public SigDef.PrepareEnterCopy emit_PrepareEnterCopy { get { return _onPrepareEnterCopy; } }
        public SigDef.SampleTeamApplySuccess emit_SampleTeamApplySuccess { get { return _onSampleTeamApplySuccess; } }
        public SigDef.TeamMemberChanged emit_TeamMemberChanged { get { return _onTeamMemberChanged; } }
        public SigDef.TeamMemberPosChanged emit_TeamMemberPosChanged { get { return _onTeamMemberPosChanged; } }

        //监听
        public event SigDef.PrepareEnterCopy slot_PrepareEnterCopy
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onPrepareEnterCopy == SigDef.dummy_handle_PrepareEnterCopy)
                {
                    _onPrepareEnterCopy = value;
                }
                else
                {
                    _onPrepareEnterCopy += value;
                }
            }
            remove
            {
                _onPrepareEnterCopy -= value;
                // The default comes back after the last listener leaves, so emit_PrepareEnterCopy stays callable.
                if (_onPrepareEnterCopy == null)
                {
                    _onPrepareEnterCopy = SigDef.dummy_handle_PrepareEnterCopy;
                }
            }
        }

        public event SigDef.SampleTeamApplySuccess slot_SampleTeamApplySuccess
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onSampleTeamApplySuccess == SigDef.dummy_handle_SampleTeamApplySuccess)
                {
                    _onSampleTeamApplySuccess = value;
                }
                else
                {
                    _onSampleTeamApplySuccess += value;
                }
            }
            remove
            {
                _onSampleTeamApplySuccess -= value;
                // The default comes back after the last listener leaves, so emit_SampleTeamApplySuccess stays callable.
                if (_onSampleTeamApplySuccess == null)
                {
                    _onSampleTeamApplySuccess = SigDef.dummy_handle_SampleTeamApplySuccess;
                }
            }
        }

        public event SigDef.TeamMemberChanged slot_TeamMemberChanged
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onTeamMemberChanged == SigDef.dummy_handle_TeamMemberChanged)
                {
                    _onTeamMemberChanged = value;
                }
                else
                {
                    _onTeamMemberChanged += value;
                }
            }
            remove
            {
                _onTeamMemberChanged -= value;
                // The default comes back after the last listener leaves, so emit_TeamMemberChanged stays callable.
                if (_onTeamMemberChanged == null)
                {
                    _onTeamMemberChanged = SigDef.dummy_handle_TeamMemberChanged;
                }
            }
        }

        public event SigDef.TeamMemberPosChanged slot_TeamMemberPosChanged
        {
            add
            {
                // The first subscriber replaces the default listener; later ones are added to it.
                if (_onTeamMemberPosChanged == SigDef.dummy_handle_TeamMemberPosChanged)
                {
                    _onTeamMemberPosChanged = value;
                }
                else
                {
                    _onTeamMemberPosChanged += value;
                }
            }
            remove
            {
                _onTeamMemberPosChanged -= value;
                // The default comes back after the last listener leaves, so emit_TeamMemberPosChanged stays callable.
                if (_onTeamMemberPosChanged == null)
                {
                    _onTeamMemberPosChanged = SigDef.dummy_handle_TeamMemberPosChanged;
                }
            }
        }

        //数据
        private SigDef.PrepareEnterCopy _onPrepareEnterCopy = new SigDef.PrepareEnterCopy(SigDef.dummy_handle_PrepareEnterCopy);
        private SigDef.SampleTeamApplySuccess _onSampleTeamApplySuccess = new SigDef.SampleTeamApplySuccess(SigDef.dummy_handle_SampleTeamApplySuccess);
        private SigDef.TeamMemberChanged _onTeamMemberChanged = new SigDef.TeamMemberChanged(SigDef.dummy_handle_TeamMemberChanged);
        private SigDef.TeamMemberPosChanged _onTeamMemberPosChanged = new SigDef.TeamMemberPosChanged(SigDef.dummy_handle_TeamMemberPosChanged);
    }
}
