/*
 * Keeps a table of locked functions, keyed by the funcId strings from a JSON array, and shows each
 * one's message as a tip; callers check isFuncLock before calling showLockTips.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace AssemblyCSharp.Scripts.utils
{
    public class FuncLockUtils
    {
        private static FuncLockUtils _instance = null;

        private Dictionary<string, string> _funcLockDic = new Dictionary<string, string>();

        public static FuncLockUtils instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FuncLockUtils();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Adds or overwrites one entry per array element without clearing first, so a second call
        /// merges with earlier data and a repeated funcId keeps the last msg; a null argument
        /// changes nothing.
        /// </summary>
        public void init(JsonData jsonData)
        {
            if (jsonData == null)
            {
                return;
            }

            int len = jsonData.Count;
            for (int i = 0; i < len; i++)
            {
                JsonData jd = jsonData[i];
                _funcLockDic[(string)jd["funcId"]] = (string)jd["msg"];
            }
        }

        public bool isFuncLock(string func)
        {
            return _funcLockDic.ContainsKey(func);
        }

        public void showLockTips(string func)
        {
            // Indexes the dictionary directly, so an id that init never loaded throws
            // KeyNotFoundException.
            GameManager.instance.viewManager.showTips(_funcLockDic[func]);
        }

    }
}
