/*
 * Tracks a daily sign-in count of up to five days using network time, keeping the state in a
 * SignSaveData stored under one LocalData key. If network time is ready at construction, the check
 * runs at once. Otherwise a placeholder with shouldShow false is used, and a timer calls _Update
 * until time is available; _Update then runs the check and removes that timer. Results stay in
 * memory until SaveData is called.
 */
using AlnoLor;
using AlnoLor.Utils;
using System;
using UnityEngine;

namespace MainGame
{
    [Serializable]
    public class SignSaveData
    {
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public long lastSignTick;
        /// <summary>
        /// 签到天数 最多5天
        /// </summary>
        public int signDay;

        /// <summary>
        /// 当前是否处于可以领取状态
        /// </summary>
        public bool shouldShow;
    }

    class SignManager
    {
        private const string SAVE_KEY = "SignManager";
        /// <summary>
        /// 五天的金币对应数
        /// </summary>
        public int[] coinArray = new int[] { 100, 300, 500, 1000, 0 };

        private SignSaveData _signData;
        private int _timerId;

        public SignManager()
        {
            //如果时间可用 那么就直接可以做判断
            if (MainGame.GlobalUnit.netTimeManager.isNetTimeAvailable)
            {
                _DoCheck();
            }
            else
            {
                //先和其他功能一样不进行判断
                _signData = new SignSaveData();
                _signData.shouldShow = false;
                // Until the timer's check succeeds, GetCurrentSignDay returns this placeholder.
                _timerId = LTTimeManager.instance.AddTimer(1, _Update, -1);
            }
        }

        private void _DoCheck()
        {
            _signData = LocalData.instance.GetObj<SignSaveData>(SAVE_KEY);
            DateTime netTime = MainGame.GlobalUnit.netTimeManager.netTime;
            // On first launch the state is day 1, shown at once and stamped with the current
            // network time.
            if (_signData == null)
            {
                _signData = new SignSaveData();
                _signData.lastSignTick = netTime.Ticks;
                _signData.signDay = 1;
                _signData.shouldShow = true;
            }
            else
            {
                // Days are compared by day of year alone, and a gap of several days still advances
                // the count by only one. Example: signDay 5 stamped on day 40 and checked on day
                // 41 becomes signDay 6. That is over 5, so nothing is shown, and every later check
                // takes the first branch.
                int currentDayOfYear = netTime.DayOfYear;
                DateTime lastTime = new DateTime(_signData.lastSignTick);
                int lastDayOfYear = lastTime.DayOfYear;

                if (_signData.signDay > 5)
                {
                    _signData.shouldShow = false;
                }
                else if (lastDayOfYear != currentDayOfYear)
                {
                    _signData.lastSignTick = netTime.Ticks;
                    _signData.shouldShow = true;
                    _signData.signDay += 1;
                    //超过五天则直接不可以签到
                    if (_signData.signDay > 5)
                    {
                        _signData.shouldShow = false;
                    }
                }
                else
                {
                    //如果一天就没有到则直接就不进行操作了,不显示类
                    _signData.shouldShow = false;
                }
            }
        }

        private void _Update()
        {
            //如果时间可用 那么就直接可以做判断
            if (MainGame.GlobalUnit.netTimeManager.isNetTimeAvailable)
            {
                _DoCheck();
                LTTimeManager.instance.RemoveTimer(_timerId);
            }
        }

        public SignSaveData GetCurrentSignDay()
        {
            // Returns the live object, so a caller's changes are included in the next SaveData.
            return _signData;
        }

        public void SaveData()
        {
            LocalData.instance.SaveObj(SAVE_KEY, _signData);
        }
    }

}
