/*
 * Describes one welfare entry: the constructor derives an id from type and param, asks the given
 * check delegate for the show type, and copies sort order, effect flag, open conditions, parameter
 * and name from the welfare config when an entry exists.
 */
using System;
using UICommon;
using UnityEngine;
using Common;
using Locale;
using Object = UnityEngine.Object;

namespace Welfare
{
    public class WelfareInfo
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int id { get { return uid; } }
        public string name="";
        public WelfareType type;
        public int sortId;
        public int openconditions;
        public int parameter;
        public WelfareShowType showType;
        public bool needVfx;//需要显示特效
        public CheckIsValid ckeckDel;
        public int param;
        /// <summary>
        /// 用于控件更新数据使用
        /// </summary>
        protected int uid;
        public WelfareInfo(WelfareType type,CheckIsValid ckeckDel, int param = 0)
        {
            // For example, type 3 with param 2 gives id 302; ids stay distinct only while param is
            // between 0 and 99.
            uid = (int)type * 100 + param;
            this.param = param;
            this.type = type;
            this.ckeckDel = ckeckDel;
            // The delegate is called during construction, so it must not be null.
            showType=ckeckDel(type, param);
            var theType = Database.CfgWelfare.Get((int) type);
            // Without a config entry, name stays empty and the other config fields keep their zero
            // defaults.
            if (theType != null)
            {
                sortId = theType.sort;
                needVfx = theType.stars != 0;
                openconditions = theType.openconditions;
                parameter = theType.parameter;
                name = theType.name;
            }
        }
    }
}
