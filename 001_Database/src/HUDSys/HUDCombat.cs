/*
 * Shows one floating combat number on screen. It borrows a Combat GameObject from HUDWarehouse,
 * parents it under the panel's removable node, draws the text through its UIArrayTexture and
 * animates it with a HUDStreamerStyle. Play writes the text, places it at the start point and arms
 * a one-second play clock. Refrash advances that clock by Time.deltaTime and updates the style
 * while the status is InThePlay. When play ends, the instance hands itself to
 * HUDCombatUIMgr.ReplayCombatUI, whose Reset call arms a recycle clock of mLifeTime seconds;
 * Release then advances that clock until the GameObject is repaid.
 */
namespace HUDSys
{
    using Common;
    using UnityEngine;

    internal class HUDCombat
    {
        private UnityEngine.Vector3 mStartPoint;
        private string mValue;
        private Common.CommonHelper.Clocks mClocks;
        private Common.CommonHelper.Clocks mRecycleClocks;
        private HUDStreamerStyle mStreamer;
        private UIArrayTexture mArrayTexture;
        private GameObject mCombatStreamer;
        /// <summary>
        /// Seconds of the recycle clock. CreateClock reads it only when building the clock, so
        /// changing it afterwards does not affect a clock that already exists.
        /// </summary>
        private float mLifeTime = 10f;
        /// <summary>
        /// The play-clock callbacks set InThePlay and NotWork, and the recycle-clock callbacks set
        /// UnUsed and Recycle. Release reports true only for Recycle.
        /// </summary>
        private eHUDCombatStatus mStatus = eHUDCombatStatus.NotWork;

        public HUDCombat()
        {
            this.mCombatStreamer = Singleton<HUDWarehouse>.Instance.BorrowHUDUnit(eHUDUnit.Combat);
            this.mCombatStreamer.transform.SetParent(HUDPanel.Instance().UINodeRemovableShow);
            this.mArrayTexture = this.mCombatStreamer.GetComponent<UIArrayTexture>();
            this.mArrayTexture.atlas = UIResourPath.numberAtlas;
            this.CreateClock();
        }

        private void CreateClock()
        {
            // The first callback marks the instance as playing and starts the style, if one is
            // held. The second callback parks the GameObject 99999 units up, returns the style to
            // HUDStreamerStyleLib and queues this instance in the manager's unused list.
            this.mClocks = new Common.CommonHelper.Clocks(1f, true, delegate
            {
                this.mStatus = eHUDCombatStatus.InThePlay;
                if (this.mStreamer != null)
                {
                    this.mStreamer.Start(this);
                }
            }, delegate
            {
                if (this.mCombatStreamer != null)
                {
                    this.mCombatStreamer.transform.localPosition = Vector3.up * 99999f;
                }
                this.mStatus = eHUDCombatStatus.NotWork;
                HUDStreamerStyleLib.Instance.RecycleStreamerStyle(this.mStreamer);
                this.mStreamer = null;
                Singleton<HUDCombatUIMgr>.Instance.ReplayCombatUI(this);
            });
            // The second callback repays the GameObject and nulls mCombatStreamer. That turns
            // IsVailded false, so BorrowCombatUI will not hand this instance out again.
            this.mRecycleClocks = new Common.CommonHelper.Clocks(this.mLifeTime, true, delegate
            {
                this.mStatus = eHUDCombatStatus.UnUsed;
            }, delegate
            {
                Singleton<HUDWarehouse>.Instance.RepayHUDUnit(this.mCombatStreamer);
                this.mStatus = eHUDCombatStatus.Recycle;
                this.mCombatStreamer = null;
            });
        }

        public void Move(Vector3 dis)
        {
            if (this.mStreamer != null)
            {
                this.mStreamer.Move(dis);
            }
        }

        public void Pause()
        {
            this.mClocks.StopAlarm();
        }

        public void Play(string value, Color color, UnityEngine.Vector3 startPoint, eHUDCombatMsgType combatType = eHUDCombatMsgType.Hit)
        {
            // A style is tied to a message type. The held style is kept only when its MsgType
            // equals combatType; otherwise it goes back to the library and a fresh one is fetched.
            // Example: Hit followed by Hit keeps the style, while Hit followed by another type
            // swaps it.
            if ((this.mStreamer != null) && (this.mStreamer.MsgType != combatType))
            {
                HUDStreamerStyleLib.Instance.RecycleStreamerStyle(this.mStreamer);
                this.mStreamer = null;
            }
            if (this.mStreamer == null)
            {
                this.mStreamer = HUDStreamerStyleLib.Instance.GetStreamerStyle(combatType);
            }
            this.mValue = value;
            this.mStartPoint = startPoint;
            this.mCombatStreamer.transform.localPosition = this.mStartPoint;
            // mValue is stored so that the Color setter can redraw the same text in a new color.
            this.mArrayTexture.SetStrContent(value, color, '1');
            // This needs mCombatStreamer to be set. That holds for a new instance, and
            // BorrowCombatUI reuses only instances whose IsVailded is true.
            this.mClocks.SetAlarm();
        }

        public void Play(string value, Color color, HUDUnitRoot root)
        {
        }

        public bool Release()
        {
            // HUDCombatUIMgr calls this every frame for idle instances. A true result tells it to
            // drop this instance, because the GameObject has gone back to the warehouse.
            this.mRecycleClocks.TimesUp(Time.deltaTime);
            return (this.mStatus == eHUDCombatStatus.Recycle);
        }

        public void Refrash()
        {
            // If the play clock is missing, CreateClock rebuilds both clocks, so later Reset and
            // Stop calls have clocks to act on.
            if (this.mClocks == null)
            {
                this.CreateClock();
            }
            this.mClocks.TimesUp(Time.deltaTime);
            // The style animates only while the instance is playing, and only if Play gave it a
            // style.
            if ((this.mStatus == eHUDCombatStatus.InThePlay) && (this.mStreamer != null))
            {
                this.mStreamer.Update(Time.deltaTime);
            }
        }

        public void Reset()
        {
            this.mRecycleClocks.SetAlarm();
        }

        public void Stop()
        {
            this.mClocks.SetToEnd();
        }

        public Color Color
        {
            get
            {
                return this.mArrayTexture.color;
            }
            set
            {
                // The setter redraws the stored text with the new color. Before any Play call,
                // mValue is still null.
                this.mArrayTexture.SetStrContent(this.mValue, value, '1');
            }
        }

        public UIArrayTexture ArrayTexture
        {
            get
            {
                return this.mArrayTexture;
            }
        }

        public Transform Combat
        {
            get
            {
                return this.mCombatStreamer.transform;
            }
        }

        public bool IsVailded
        {
            get
            {
                return (this.mCombatStreamer != null);
            }
        }

        public HUDStreamerStyle StreamerStyle
        {
            get
            {
                return this.mStreamer;
            }
        }

        public eHUDCombatStatus Status
        {
            get
            {
                return this.mStatus;
            }
        }
    }
}
