/*
 * Extends a goods config with three integers parsed from its cfgstr string. onDataHandle splits
 * the string on '|' and reads the parts in the fixed order type, hangupSec, limitPerDay.
 */
using UnityEngine;
using System;
using LitJson;

namespace Assets.Scripts.model.itemobjs
{
    /// <summary>
    /// 当前类型的物品是可挂机物品
    /// </summary>
    public class CfgGoodHangingUp : CfgManager.CfgGood
    {
   
        /// <summary>
        /// 挂机时间
        /// </summary>
        public int hangupSec;

        /// <summary>
        /// 物品类型
        /// </summary>
        public int type;

        /// <summary>
        /// number 
        /// </summary>
        public int limitPerDay;

        protected override void onDataHandle()
        {
            // For example, "2|3600|5" gives type 2, hangupSec 3600 and limitPerDay 5. Fewer than
            // three parts, or a part that is not a number, makes this throw.
            string[] ary = this.cfgstr.Split('|');
            this.type = int.Parse(ary[0]);
            this.hangupSec = int.Parse(ary[1]);
            this.limitPerDay = int.Parse(ary[2]);
        }

    }
}
