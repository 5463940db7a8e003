/*
 * Describes one HUD unit inside an object scheme: its eHUDUnit type, a color, an optional data
 * type and two public hooks. HUDObjectScheme.ConvertToNew and HUDSchemeManager's
 * ConvertCurrentToNew call SetUnitSchemeAction with the matching unit scheme from another scheme,
 * then OnChangeAction. A null SetUnitSchemeAction skips both calls; a null OnChangeAction skips
 * only the second.
 */
namespace HUDSys
{
    using System;
    using System.Runtime.CompilerServices;

    public class HUDUnitScheme
    {
        private eHUDDataType mHUDDataType;
        private eHUDUnit mUnitType;
        private eHUDUnitColor mColor;
        public Action<HUDUnitScheme> SetUnitSchemeAction;
        public Action OnChangeAction;

        public HUDUnitScheme(eHUDUnit unit, eHUDUnitColor color, eHUDDataType hudDataType)
        {
            this.mUnitType = unit;
            this.mColor = color;
            this.mHUDDataType = hudDataType;
        }

        public HUDUnitScheme(eHUDUnit unit, eHUDDataType hudDataType)
        {
            this.mUnitType = unit;
            this.mHUDDataType = hudDataType;
        }

        public HUDUnitScheme(eHUDUnit unit, eHUDUnitColor color)
        {
            this.mUnitType = unit;
            this.mColor = color;
        }

        /// <summary>
        /// Only this constructor sets White explicitly. The (unit, dataType) constructor leaves
        /// mColor at the enum default, and the color-taking ones leave mHUDDataType at its default.
        /// </summary>
        public HUDUnitScheme(eHUDUnit unit)
        {
            this.mUnitType = unit;
            this.mColor = eHUDUnitColor.White;
        }

        public eHUDDataType HUDDataType
        {
            get
            {
                return this.mHUDDataType;
            }
        }

        public eHUDUnit UnityType
        {
            get
            {
                return this.mUnitType;
            }
        }

        public eHUDUnitColor UnityColor
        {
            get
            {
                return this.mColor;
            }
        }
    }
}
