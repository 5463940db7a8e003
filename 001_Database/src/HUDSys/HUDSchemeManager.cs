namespace HUDSys
{
    using UnityEngine;

    /// <summary>
    /// Holds the active HUD layout: one object scheme per character kind, each listing which
    /// overhead units that kind may show.
    /// </summary>
    internal class HUDSchemeManager : Singleton<HUDSchemeManager>
    {
        private HUDScheme _mCurrentScheme;

        /// <summary>
        /// Pushes the settings of a new scheme into the live unit schemes through their callbacks,
        /// matched by exact data type and then unit type. A null scheme leaves everything as it is.
        /// Object or unit entries with no match in the new scheme keep their old settings.
        /// </summary>
        private void ConvertCurrentToNew(HUDScheme scheme)
        {
            if (scheme != null)
            {
                // Reads the old scheme's list before the field is replaced, so each running unit
                // is updated from its counterpart in the new scheme.
                var enumerator = this._mCurrentScheme.DataEnumerator;
                while (enumerator.MoveNext())
                {
                    HUDObjectScheme scheme2 = enumerator.Current;
                    HUDObjectScheme scheme3 = scheme.GetScheme(scheme2.HUDDataType);
                    if (scheme3 != null)
                    {
                        foreach (HUDUnitScheme scheme4 in scheme2.UnitScheme)
                        {
                            HUDUnitScheme unitScheme = scheme3.GetUnitScheme(scheme4.UnityType);
                            // Units that were never built have no SetUnitSchemeAction and are
                            // skipped; they read their settings from the scheme when they are
                            // built.
                            if ((unitScheme != null) && (scheme4.SetUnitSchemeAction != null))
                            {
                                scheme4.SetUnitSchemeAction(unitScheme);
                                if (scheme4.OnChangeAction != null)
                                {
                                    scheme4.OnChangeAction();
                                }
                            }
                        }
                    }
                }
                // Switched last, so the loop above still walks the old scheme's entries.
                this._mCurrentScheme = scheme;
            }
        }

        /// <summary>
        /// Builds the layout used from start-up and registers it in the shared scheme list. Each
        /// object scheme is keyed by an exact combination of data-type flags; lookups compare the
        /// whole value, so Player|Enemy and Player|Friendly are separate layouts.
        /// </summary>
        private void CreateDefaultScheme()
        {
            this._mCurrentScheme = new HUDScheme(HUDConstVariable.HUDDefalutScheme);
            HUDObjectScheme objScheme = new HUDObjectScheme("npc", eHUDDataType.NPC);
            objScheme.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.NpcNameColor));
            objScheme.Add(new HUDUnitScheme(eHUDUnit.DialogBox));
            objScheme.Add(new HUDUnitScheme(eHUDUnit.Talk));
            // The name unit takes the Player type here; the shorter constructors leave the unit's
            // data type at its default.
            HUDObjectScheme scheme2 = new HUDObjectScheme("self", eHUDDataType.Player | eHUDDataType.Self);
            scheme2.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.SelfNameColor, eHUDDataType.Player));
            scheme2.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.FamilyColor));
            scheme2.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme2.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme2.Add(new HUDUnitScheme(eHUDUnit.WorldWarBuff));
            scheme2.Add(new HUDUnitScheme(eHUDUnit.Combat));
            scheme2.Add(new HUDUnitScheme(eHUDUnit.VFX));
            HUDObjectScheme scheme3 = new HUDObjectScheme("other", eHUDDataType.Player | eHUDDataType.Foreign);
            scheme3.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDDataType.Player));
            scheme3.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.FamilyColor));
            scheme3.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme3.Add(new HUDUnitScheme(eHUDUnit.Talk));
            HUDObjectScheme scheme4 = new HUDObjectScheme("fplayer", eHUDDataType.Player | eHUDDataType.Friend);
            scheme4.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.FriendNameColor, eHUDDataType.Player));
            scheme4.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.FamilyColor));
            scheme4.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme4.Add(new HUDUnitScheme(eHUDUnit.Talk));
            HUDObjectScheme scheme5 = new HUDObjectScheme("strangerplayer", eHUDDataType.Player | eHUDDataType.Stranger);
            scheme5.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.StrangerNameColor, eHUDDataType.Player));
            scheme5.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.FamilyColor));
            scheme5.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme5.Add(new HUDUnitScheme(eHUDUnit.Talk));
            HUDObjectScheme scheme6 = new HUDObjectScheme("loverplayer", eHUDDataType.Player | eHUDDataType.Lover);
            scheme6.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.LoverNameColor, eHUDDataType.Player));
            scheme6.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.FamilyColor));
            scheme6.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme6.Add(new HUDUnitScheme(eHUDUnit.Talk));
            HUDObjectScheme scheme7 = new HUDObjectScheme("killerplayer", eHUDDataType.Player | eHUDDataType.Killer);
            scheme7.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.KillerNameColor, eHUDDataType.Player));
            scheme7.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.FamilyColor));
            scheme7.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme7.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme7.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme8 = new HUDObjectScheme("enemyPlayer", eHUDDataType.Player | eHUDDataType.Enemy);
            // Only enemy players, enemy monsters and the entries below that add it get a health
            // bar; friendly and own characters do not.
            scheme8.Add(new HUDUnitScheme(eHUDUnit.HpLine));
            scheme8.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.EnemyNameColor, eHUDDataType.Player));
            scheme8.Add(new HUDUnitScheme(eHUDUnit.AcceptTeamName, eHUDUnitColor.EnemyNameColor));
            scheme8.Add(new HUDUnitScheme(eHUDUnit.Title));
            scheme8.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme8.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme9 = new HUDObjectScheme("fmonster", eHUDDataType.Monster | eHUDDataType.Friend);
            scheme9.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.StrangerNameColor));
            scheme9.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme9.Add(new HUDUnitScheme(eHUDUnit.DialogBox));
            scheme9.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme10 = new HUDObjectScheme("emonster", eHUDDataType.Monster | eHUDDataType.Enemy);
            scheme10.Add(new HUDUnitScheme(eHUDUnit.HpLine));
            scheme10.Add(new HUDUnitScheme(eHUDUnit.Name, eHUDUnitColor.StrangerNameColor));
            scheme10.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme10.Add(new HUDUnitScheme(eHUDUnit.DialogBox));
            scheme10.Add(new HUDUnitScheme(eHUDUnit.Combat));
            // Bosses carry Enemy|Boss with no Monster flag, so they get their own layout and use
            // BossName instead of the plain name and health bar.
            HUDObjectScheme scheme11 = new HUDObjectScheme("emonsterBoss", eHUDDataType.Enemy | eHUDDataType.MonsterBoss);
            scheme11.Add(new HUDUnitScheme(eHUDUnit.BossName, eHUDUnitColor.StrangerNameColor));
            scheme11.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme11.Add(new HUDUnitScheme(eHUDUnit.DialogBox));
            scheme11.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme12 = new HUDObjectScheme("smonster", eHUDDataType.Monster | eHUDDataType.Self);
            scheme12.Add(new HUDUnitScheme(eHUDUnit.Name));
            scheme12.Add(new HUDUnitScheme(eHUDUnit.Talk));
            scheme12.Add(new HUDUnitScheme(eHUDUnit.DialogBox));
            scheme12.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme13 = new HUDObjectScheme("spet", eHUDDataType.Pet | eHUDDataType.Self);
            scheme13.Add(new HUDUnitScheme(eHUDUnit.Name));
            scheme13.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme14 = new HUDObjectScheme("epet", eHUDDataType.Pet | eHUDDataType.Enemy);
            scheme14.Add(new HUDUnitScheme(eHUDUnit.Name));
            scheme14.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme15 = new HUDObjectScheme("fpet", eHUDDataType.Pet | eHUDDataType.Friend);
            scheme15.Add(new HUDUnitScheme(eHUDUnit.Name));
            scheme15.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme16 = new HUDObjectScheme("strangerpet", eHUDDataType.Pet | eHUDDataType.Stranger);
            scheme16.Add(new HUDUnitScheme(eHUDUnit.Name));
            scheme16.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme17 = new HUDObjectScheme("loverpet", eHUDDataType.Pet | eHUDDataType.Lover);
            scheme17.Add(new HUDUnitScheme(eHUDUnit.Name));
            scheme17.Add(new HUDUnitScheme(eHUDUnit.Combat));
            HUDObjectScheme scheme18 = new HUDObjectScheme("plant", eHUDDataType.Plant);
            scheme18.Add(new HUDUnitScheme(eHUDUnit.DialogBox));
            scheme18.Add(new HUDUnitScheme(eHUDUnit.Talk));
            // The add order fixes the list order and so the lookup order. Adding a second entry
            // under the same name is refused silently.
            this._mCurrentScheme.Add(objScheme);
            this._mCurrentScheme.Add(scheme2);
            this._mCurrentScheme.Add(scheme3);
            this._mCurrentScheme.Add(scheme6);
            this._mCurrentScheme.Add(scheme5);
            this._mCurrentScheme.Add(scheme4);
            this._mCurrentScheme.Add(scheme8);
            this._mCurrentScheme.Add(scheme7);
            this._mCurrentScheme.Add(scheme9);
            this._mCurrentScheme.Add(scheme10);
            this._mCurrentScheme.Add(scheme11);
            this._mCurrentScheme.Add(scheme12);
            this._mCurrentScheme.Add(scheme13);
            this._mCurrentScheme.Add(scheme15);
            this._mCurrentScheme.Add(scheme14);
            this._mCurrentScheme.Add(scheme16);
            this._mCurrentScheme.Add(scheme17);
            this._mCurrentScheme.Add(scheme18);
            // Registration is skipped when a scheme with this name is already listed, so calling
            // this twice leaves the first instance in the shared list.
            HUDScheme.AddScheme(this._mCurrentScheme);
        }

        /// <summary>
        /// Returns the registered scheme with this name if there is one. A newly made one is not
        /// registered, so each call without an earlier registration returns a fresh instance.
        /// </summary>
        private HUDScheme CreateNativeScheme()
        {
            HUDScheme scheme = HUDScheme.GetScheme(HUDConstVariable.HUDNativeScheme);
            if (scheme != null)
            {
                return scheme;
            }
            scheme = new HUDScheme(HUDConstVariable.HUDNativeScheme);
            return scheme;
        }

        private HUDScheme CreatePveScheme()
        {
            HUDScheme scheme = HUDScheme.GetScheme(HUDConstVariable.HUDPveScheme);
            if (scheme != null)
            {
                return scheme;
            }
            scheme = new HUDScheme(HUDConstVariable.HUDPveScheme);
            return scheme;
        }

        private HUDScheme CreatePvpScheme()
        {
            HUDScheme scheme = HUDScheme.GetScheme(HUDConstVariable.HUDPvpScheme);
            if (scheme != null)
            {
                return scheme;
            }
            scheme = new HUDScheme(HUDConstVariable.HUDPvpScheme);
            return scheme;
        }

        private void DealPlaySubType(Database.TPlaySubType subType)
        {
        }

        private void DealSubCopyType(Database.TMapSubType subType)
        {
        }

        /// <summary>
        /// The default scheme must exist before any map change can arrive, because CurrentScheme is
        /// read from it.
        /// </summary>
        public override void Initialize()
        {
            this.CreateDefaultScheme();
            Game.Sig.scene.slot_ChangeMap += new Game.SigDef.ChangeMap(this.OnChangeMap);
        }

        private void OnChangeMap(Database.Cfgmapsetting mapsetting)
        {
        }

        public void RefrashScheme()
        {
        }

        public override void Uninitialize()
        {
            // Removing works with a fresh delegate because delegate removal matches on target and
            // method, not on the instance.
            Game.Sig.scene.slot_ChangeMap -= new Game.SigDef.ChangeMap(this.OnChangeMap);
        }

        /// <summary>
        /// Gets or creates and registers a scheme by name. Returns null for a null or empty name.
        /// An existing scheme is returned unchanged.
        /// </summary>
        public HUDScheme AddHUDScheme(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            HUDScheme scheme = HUDScheme.GetScheme(name);
            if (scheme == null)
            {
                scheme = new HUDScheme(name);
                HUDScheme.AddScheme(scheme);
            }
            return scheme;
        }

        public HUDScheme CurrentScheme
        {
            get
            {
                return this._mCurrentScheme;
            }
        }
    }
}
