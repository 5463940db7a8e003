/*
 * Pools and builds the style objects used for floating combat text. GetStreamerStyle hands back a
 * pooled style whose MsgType equals the requested flags exactly, or creates a new one.
 * RecycleStreamerStyle clears a style and puts it back in the pool. Creation reads the user-side
 * bit for drift direction, reduces the flags to one style case, and picks the style class, a
 * numeric argument and a normal color. Unmatched flags fall back by target side.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HUDSys
{
    class HUDStreamerStyleLib
    {
        static HUDStreamerStyleLib mInstance = null;
        public static HUDStreamerStyleLib Instance
        {
            get
            {
                // Created on first access, with no lock; the pool lives in this single instance.
                return mInstance ?? (mInstance = new HUDStreamerStyleLib());
            }
        }

        /// <summary>
        /// Each field name spells its RGB components in hex: col_DB3100 is (220, 49, 0) divided by
        /// 255. Alpha defaults to 1.
        /// </summary>
        Color col_DB3100 = new Color( 220f / 255f, 49f / 255f, 0f / 255f );
        Color col_FF5454 = new Color( 255f / 255f, 84f / 255f, 84f / 255f );
        Color col_EDFF58 = new Color( 237f / 255f, 255f / 255f, 88f / 255f );
        Color col_1BFF56 = new Color( 27f / 255f, 255f / 255f, 86f / 255f );

        Color col_FFFFFF = new Color( 255f / 255f, 255f / 255f, 255f / 255f );
        Color col_FFBE04 = new Color( 255f / 255f, 190f / 255f, 4f / 255f );

        /// <summary>
        /// 100 is only the starting capacity; the pool keeps growing as styles are recycled.
        /// </summary>
        List<HUDStreamerStyle> listUnusedStyle = new List<HUDStreamerStyle>( 100 );

        public HUDStreamerStyleLib()
        {
        }

        public HUDStreamerStyle GetStreamerStyle( eHUDCombatMsgType msgType )
        {
            for ( int i = 0 ; i < listUnusedStyle.Count ; i++ )
            {
                // Reuse needs an exact MsgType match, side bits included, so a left-drifting style
                // is never reused for a right-drifting request. The search takes time linear in
                // the pool size.
                if ( listUnusedStyle[ i ].MsgType == msgType )
                {
                    var ret = listUnusedStyle[ i ];
                    listUnusedStyle.RemoveAt( i );
                    return ret;
                }
            }

            return CreateStreamerStyle( msgType );
        }

        public void RecycleStreamerStyle( HUDStreamerStyle style )
        {
            if ( style == null )
            {
                return;
            }
            // The style is cleared before pooling and may be handed to another caller, so the
            // previous owner must stop using it.
            style.Clear();
            listUnusedStyle.Add( style );
        }

        private HUDStreamerStyle CreateStreamerStyle( eHUDCombatMsgType msgType )
        {
            HUDStreamerStyle style = null;

            // True only when every OnUserLeft bit is set. The value is passed to every style
            // constructor below.
            bool isLeft = ( msgType & ( eHUDCombatMsgType.OnUserLeft ) ) == eHUDCombatMsgType.OnUserLeft;

            // The user's left or right flag is removed, as it only sets the drift direction; the
            // target's side flags are kept, because the names in the switch include a side.
            eHUDCombatMsgType temp = msgType & ~( eHUDCombatMsgType.OnUserLeft | eHUDCombatMsgType.OnUserRight );
            // Any flags holding all BuffEffect bits collapse to the single BuffEffect case, but
            // the full msgType still goes to the constructor.
            if ( ( temp & eHUDCombatMsgType.BuffEffect ) == eHUDCombatMsgType.BuffEffect )
            {
                temp = eHUDCombatMsgType.BuffEffect;
            }

            // Cases match the reduced value exactly, so one extra bit sends a message to the
            // fallback below. Enemy cases pass larger numbers than the matching self-or-friend
            // cases, e.g. 1.4 against 1.2 for Crit.
            switch ( temp )
            {
                #region 我方飘字规范

                case eHUDCombatMsgType.SelfOrFriend_Recover:
                    style = new HUDStreamerStyle_SelfOrFriend( isLeft, 0.8f, msgType );
                    style.SetNormalColor( col_DB3100 );
                    break;
                case eHUDCombatMsgType.SelfOrFriend_Crit:
                    style = new HUDStreamerStyle_SelfOrFriend( isLeft, 1.2f, msgType );
                    style.SetNormalColor( col_DB3100 );
                    break;
                case eHUDCombatMsgType.SelfOrFriend_Hit:
                    style = new HUDStreamerStyle_SelfOrFriend( isLeft, 1.0f, msgType );
                    style.SetNormalColor( col_FF5454 );
                    break;
                case eHUDCombatMsgType.CombatOnSelfOrFriend | eHUDCombatMsgType.ContinuousCast:
                    style = new HUDStreamerStyle_SelfOrFriend( isLeft, 0.8f, msgType );
                    style.SetNormalColor( col_EDFF58 );
                    break;
                case eHUDCombatMsgType.SelfOrFriend_Dodge:
                case eHUDCombatMsgType.SelfOrFriend_FrozenOrClean:
                    style = new HUDStreamerStyle_SelfOrFriend( isLeft, 0.8f, msgType );
                    style.SetNormalColor( col_1BFF56 );
                    break;
                #endregion

                #region 敌方飘字规范

                case eHUDCombatMsgType.Enemy_Recover:
                    style = new HUDStreamerStyle_Enemy( isLeft, 1.0f, msgType );
                    // RGB(255，255，255)
                    style.SetNormalColor( col_FFFFFF );
                    break;
                case eHUDCombatMsgType.Enemy_Crit:
                    style = new HUDStreamerStyle_Enemy( isLeft, 1.4f, msgType );
                    style.SetNormalColor( col_FFBE04 );
                    break;
                case eHUDCombatMsgType.Enemy_Hit:
                    style = new HUDStreamerStyle_Enemy( isLeft, 1.2f, msgType );
                    style.SetNormalColor( col_FF5454 );
                    break;
                case eHUDCombatMsgType.CombatOnEnemy | eHUDCombatMsgType.ContinuousCast:
                    style = new HUDStreamerStyle_Enemy( isLeft, 1.0f, msgType );
                    style.SetNormalColor( col_EDFF58 );
                    break;
                case eHUDCombatMsgType.Enemy_Dodge:
                case eHUDCombatMsgType.Enemy_FrozenOrClean:
                    style = new HUDStreamerStyle_Enemy( isLeft, 1.0f, msgType );
                    style.SetNormalColor( col_1BFF56 );
                    break;
                #endregion

                #region BUFF飘字
                case eHUDCombatMsgType.BuffEffect:
                    style = new HUDStreamerStyle_BuffEffect( isLeft, msgType );
                    break;
                #endregion

                default:
                    break;
             }
            
            // Falls back to a plain style by side. If no side bit is set, style can still be null
            // for callers.
            if (style == null)
            {
                        

                // If both side bits are set, the enemy test runs second and its style replaces the
                // self-or-friend one.
                if ((temp & eHUDCombatMsgType.CombatOnSelfOrFriend) == eHUDCombatMsgType.CombatOnSelfOrFriend)
                {
                    style = new HUDStreamerStyle_SelfOrFriend(isLeft, 0.8f, msgType);
                    style.SetNormalColor(col_DB3100);
                }

                if ((temp & eHUDCombatMsgType.CombatOnEnemy) == eHUDCombatMsgType.CombatOnEnemy)
                {
                    style = new HUDStreamerStyle_Enemy(isLeft, 1.0f, msgType);
                    style.SetNormalColor(col_FFFFFF);
                }
    
            }


            return style;
        }
    }
}
