/*
 * Lazily created singleton that holds one run's score, energy, tokens and chests, plus records
 * kept in LocalData: best scores, coins, game and relive counts, the music flag and consecutive
 * login days. StartGame starts a 0.1 s timer whose callback raises the score and spawns world
 * objects at score thresholds, and GameOver removes that timer and saves any new best. Filling the
 * energy bar runs a coroutine that goes through the reward scene and back to GAME. Score and
 * energy only change while the state is GAME, and changes are announced through LTEventCenter
 * notifications.
 */
using UnityEngine;
using AlnoLor;
using AlnoLor.Utils;
using System;
using System.Collections.Generic;
using AlnoLor.UI;

namespace MainGame
{
    class GameManager
    {
        private static GameManager _instance;
        private int _scoreTimerID;
        private int _coinCount;
        private int _energyCount;
        public const int MAX_ENERGY_COUNT = 100;
        private const float AD_SKIP_TIME = 60;
        /// <summary>
        /// Time of the last shown interstitial, measured on Time.realtimeSinceStartup; it starts at
        /// 0.
        /// </summary>
        public float _lastWatchADTime { get; private set; }
        private float _startGameTick;
        private int _gameCount;
        private int _reliveCount;
        private float _reliveScore;
        private long _lastOpenTime;
        private int _continueOpenDay;
        private bool _isMusicOn;

        private int _passIndex;
        /// <summary>
        /// Scores at which the big spawns happen, in order; _passIndex points at the next one not
        /// yet reached.
        /// </summary>
        private float[] _passPoints = new float[] { 30, 80, 120 };
        /// <summary>
        /// Score at which the next race fish spawns: 5 on a fresh start, score+10 after eating a
        /// fish, score+5 after a reward scene.
        /// </summary>
        private float _lastGenFishScore;
        public List<EChestType> chestList;

        private GameManager()
        {
            chestList = new List<EChestType>();

            GameServiceHelper.instance.onHighScoreLoaded = _OnHandleHighScoreLoaded;

            // Scores are stored as ints scaled by ten, so a saved 123 reads back as 12.3; every
            // save of a score uses the same scaling.
            var selfScoreInt = LocalData.instance.GetInt(SCORE_KEY, 0);
            selfTopScore = selfScoreInt*1f / 10;

            var topScoreInt = LocalData.instance.GetInt(TOP_SCORE_KEY, 0);
            topScore = topScoreInt*1f / 10;

            // 复活相关
            var reliveScoreInt = LocalData.instance.GetInt(RELIVE_SCORE, 0);
            _reliveScore = reliveScoreInt*1f / 10;

            // 获取金币数
            _coinCount = LocalData.instance.GetInt(COIN_KEY, 0);

            gameCount = LocalData.instance.GetInt(GAME_COUNT_KEY, 0);

            isMusicOn = LocalData.instance.GetBool(MUSIC_KEY, true);

            // 复活
            _reliveCount = LocalData.instance.GetInt(RELIVE_COUNT, 0);


            // 判断是否连续两日登陆
            _continueOpenDay = LocalData.instance.GetInt(CONTINUE_OPEN_COUNT, 1);
            _lastOpenTime = LocalData.instance.GetLong(SAVE_OPEN_TIME, 0);
            var lastTime = new System.DateTime(_lastOpenTime);
            long currTicks = System.DateTime.Now.Ticks;
            // The current time is saved before the comparison, so the next launch compares against
            // this one.
            LocalData.instance.SaveLong(SAVE_OPEN_TIME, currTicks);

            var currTime = new System.DateTime(currTicks);
            // Days are compared by calendar date, not elapsed hours. A last open at 23:50 and a
            // launch at 00:10 the next day give delta 1 and extend the streak. The same day gives
            // 0 and keeps the count, and two or more days restart it at 1. On first launch the
            // stored tick is 0, so the year-one date gives a large delta and the count is 1.
            var delta = (currTime.Date - lastTime.Date).Days;
            if (delta == 1)
            {
                _continueOpenDay++;
            }
            else if (delta > 1)
            {
                _continueOpenDay = 1;
            }

            LocalData.instance.SaveInt(CONTINUE_OPEN_COUNT, _continueOpenDay);
            LTDebug.Log("上次打开:" + lastTime + ",已连续登陆" + _continueOpenDay + "天");

            // 初始化,为了读档重置要放在最底下
            eState = EGameState.READY;
        }

        public static GameManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameManager();
                return _instance;
            }
        }

        public float selfTopScore { get; private set; }
        public float topScore { get; private set; }
        public float score { get; private set; }
        public int energyCount { get { return _energyCount; } }
        public int tokenCount { get; private set; }
        public int addCoinCount { get; private set; }
        public int coinCount { get { return _coinCount; } }
        public string scoreStr { get { return string.Format("{0:0.0}", score); } }
        public string coinStr { get { return string.Format("{0}", coinCount); } }
        public string selfTopScoreStr
        {
            get
            {
                // Shows the live score while it beats the stored best, so the best display updates
                // during a run before GameOver saves it.
                return string.Format("{0:0.0}", score > selfTopScore ? score : selfTopScore);
            }
        }
        public string topScoreStr
        {
            get
            {
                // Displays the higher of the player's own best and the leaderboard top.
                return string.Format("{0:0.0}", selfTopScore > topScore ? selfTopScore : topScore);
            }
        }

        public int gameCount { get { return _gameCount; }
            // Setting this counter writes it to LocalData and flushes with SaveAll straight away;
            // reliveCount and reliveScore do the same.
            private set {
                _gameCount = value;
                LocalData.instance.SaveInt(GAME_COUNT_KEY, _gameCount);
                LocalData.instance.SaveAll();
            }
        }

        public int reliveCount {
            get { return _reliveCount; }
            private set {
                _reliveCount = value;
                LocalData.instance.SaveInt(RELIVE_COUNT, reliveCount);
                LocalData.instance.SaveAll();
            }
        }

        public float reliveScore
        {
            get { return _reliveScore; }
            private set
            {
                _reliveScore = value;
                // Persisted as the score times ten, truncated to an int, e.g. 7.46 saves as 74.
                LocalData.instance.SaveInt(RELIVE_SCORE, (int)(_reliveScore*10));
                LocalData.instance.SaveAll();
            }
        }

        public bool isContinue { get; private set; }
        public bool isGuide { get; private set; }

        public EGameState eState { get; private set; }
        public int continueOpenDay { get { return _continueOpenDay; } }
        public bool isMusicOn
        {
            get { return _isMusicOn; }
            set {
                // An unchanged value returns early and skips the write; unlike the counters, no
                // SaveAll follows.
                if (_isMusicOn == value)
                    return;
                _isMusicOn = value;
                LocalData.instance.SaveBool(MUSIC_KEY, _isMusicOn);
            }
        }


        #region 存储KEY
        private const string MUSIC_KEY = "MUSIC_KEY";
        private const string SCORE_KEY = "SCORE_KEY";
        private const string TOP_SCORE_KEY = "TOP_SCORE_KEY";
        private const string COIN_KEY = "COIN_KEY";
        private const string GAME_COUNT_KEY = "GAME_COUNT_KEY";
        private const string SAVE_OPEN_TIME = "SAVE_OPEN_TIME";
        private const string CONTINUE_OPEN_COUNT = "CONTINUE_OPEN_COUNT";
        private const string RELIVE_COUNT = "RELIVE_COUNT";
        private const string RELIVE_SCORE = "RELIVE_SCORE";
        #endregion

        #region methods
        /// <summary>
        /// Timer callback that adds 0.1 per tick only in GAME, so the score is frozen in states
        /// such as REWARD.
        /// </summary>
        private void _TimerAddScore()
        {
            if (eState != EGameState.GAME)
                return;
            var oldScore = score;
            score += 0.1f;
            // A race fish spawns when the score crosses _lastGenFishScore. After that crossing no
            // further race fish appear until EatFish or the reward exit moves the mark ahead.
            if (_CheckPassPoint(oldScore, score , _lastGenFishScore))
            {
                WorldController.instance.GenRaceFish();
            }

            // Each pass point fires once per fresh run because _passIndex only moves forward:
            // crossing 30 spawns the big fish and moves the index to 1. The length check stops
            // lookups after the third point.
            if(_passPoints.Length > _passIndex && _CheckPassPoint(oldScore,score, _passPoints[_passIndex]))
            {
                switch (_passIndex)
                {
                    case 0:
                        WorldController.instance.GenBigFish();
                        break;
                    case 1:
                        WorldController.instance.GenChenchuan();
                        break;
                    case 2:
                        WorldController.instance.GenYinwuluo();
                        break;
                }
                _passIndex++;
            }

            LTEventCenter.SendNotify("UPDATE_SCORE");
        }

        /// <summary>
        /// True only for the step that goes from below checkValue to at or above it, so a threshold
        /// triggers once and not on every later tick.
        /// </summary>
        private bool _CheckPassPoint(float oldValue,float newValue, float checkValue)
        {
            return oldValue < checkValue && newValue >= checkValue;
        }
        #endregion

        #region 事件回调
        /// <summary>
        /// Merges the game service result. If the service best is lower than the local best, the
        /// local best is uploaded; otherwise the service value replaces it. The global top is taken
        /// from the service and saved scaled by ten.
        /// </summary>
        private void _OnHandleHighScoreLoaded(float selfHighScore, float topScore)
        {
            if (selfHighScore < selfTopScore)
                GameServiceHelper.instance.PostScore(selfTopScore);
            else
                selfTopScore = selfHighScore;

            this.topScore = topScore;
            LTEventCenter.SendNotify("ON_LOAD_HIGH_SCORE");
            LocalData.instance.SaveInt(TOP_SCORE_KEY, (int)(topScore * 10));
            LocalData.instance.SaveAll();
        }
        #endregion

        // 以下为公开方法
        public void StartGame(bool isContinue,bool isGuide)
        {
            this.isGuide = isGuide;
            this.isContinue = isContinue;
            if (!isContinue)
            {
                score = 0;
                _energyCount = 0;
                _passIndex = 0;
                _lastGenFishScore = 5;

                tokenCount = 0;
                addCoinCount = 0;

                chestList.Clear();
                _startGameTick = Time.time;
            }
            eState = EGameState.GAME;
            if (this.isGuide)
                return;
            _scoreTimerID = LTTimeManager.instance.AddTimer(0.1f, _TimerAddScore, -1);
        }

        public void ForceWatchAd()
        {
            var time = Time.realtimeSinceStartup;
            // Skips the ad when fewer than 60 s have passed since the last shown ad, or when ads
            // are removed. Because the time starts at 0, this also blocks ads in the first 60 s
            // after launch, and the cooldown only restarts when an ad is actually shown.
            if (time - _lastWatchADTime < AD_SKIP_TIME || ADManager.instance.isRemovedAds)
                return;
            if (ADManager.instance.isInterstitialAdsLoaded)
            {
                _lastWatchADTime = time;
                GlobalUnit.audioManager.MuteAudio();
                ADManager.instance.ShowNormalAds(() => { GlobalUnit.audioManager.RestoreAudio(); });
            }
        }

        public void ResetHighestScore(float score)
        {
            selfTopScore = score;
        }

        //吃鱼-生成前进奖励
        public void EatFish(EChestType chestType)
        {
            // Moves the next race fish ten points ahead of the current score.
            _lastGenFishScore = score+10;
            chestList.Add(chestType);
        }

        public void GameOver()
        {
            eState = EGameState.OVER;
            if (isGuide)
                return;
            LTDebug.Log("完成游戏:" + gameCount + "局");
            LTDebug.Log("是否使用复活:" + isContinue);
            LTDebug.Log("本场游戏得分:" + score);
            // Only fresh runs count as games and log their duration. A continued run adds to the
            // relive count instead and adds its score to reliveScore.
            if (!isContinue)
            {
                gameCount++;
                var time = Time.time - _startGameTick;
                GlobalUnit.analytics.LogEvent("Tour_time", time);
            }
            else
            {
                reliveCount++;
                LTDebug.Log("本场游戏使用了复活,复活得到的分数:" + score);
                reliveScore += score;
            }
            LTTimeManager.instance.RemoveTimer(_scoreTimerID);
            // A new personal best is uploaded and saved here; the leaderboard top is only
            // refreshed through _OnHandleHighScoreLoaded.
            if (selfTopScore < score)
            {
                selfTopScore = score;
                GameServiceHelper.instance.PostScore(selfTopScore);
                LocalData.instance.SaveInt(SCORE_KEY, (int)(selfTopScore * 10));
                LocalData.instance.SaveAll();
            }
        }

        public void AddEnergy(int value)
        {
            // Unity runs a started coroutine up to its first yield at once, so eState is already
            // REWARD when this returns, and later calls are ignored instead of starting a second
            // switch.
            if (eState != EGameState.GAME)
                return;
            _energyCount += value;
            LTEventCenter.SendNotify("UPDATE_ENERGY");
            if (_energyCount >= MAX_ENERGY_COUNT)
            {
                // Clamped, so an overshoot such as 95 plus 10 stops at 100.
                _energyCount = MAX_ENERGY_COUNT;
                Debug.Log("触发切换场景");
                LTEventCenter.SendNotify("CLOSE_UI_Checkpoint");
                MonoHelper.instance.StartCoroutine(_SwitchToRewardScene());
            }
        }

        /// <summary>
        /// Reward sequence with scaled-time waits: fade and stop the player, show the ride for 1.8
        /// s, enter the reward scene and drain energy, stay 20 s, then fade back and return to
        /// GAME. The waits total about 23.4 s.
        /// </summary>
        System.Collections.IEnumerator _SwitchToRewardScene()
        {
            eState = EGameState.REWARD;
            LTEventCenter.SendNotify("START_FADEIN");
            LTEventCenter.SendNotify("STOP_PLAYER");
            yield return new WaitForSeconds(.5f);
            LTEventCenter.SendNotify("START_FADEOUT");
            WorldController.instance.HideNormalScene();
            LTEventCenter.SendNotify("REWARD_RIDE_ENTER");
            yield return new WaitForSeconds(1.8f);
            LTEventCenter.SendNotify("START_FADEIN");
            yield return new WaitForSeconds(.4f);
            WorldController.instance.ShowRewardScene();
            LTEventCenter.SendNotify("REWARD_ENTER");
            yield return new WaitForSeconds(.2f);
            LTEventCenter.SendNotify("START_FADEOUT");
            MonoHelper.instance.StartCoroutine(_DecreaseEnergy());
            yield return new WaitForSeconds(20);
            // Forces zero even if the drain has not reached it yet.
            _energyCount = 0;
            LTEventCenter.SendNotify("START_FADEIN");
            yield return new WaitForSeconds(.5f);
            WorldController.instance.SwitchToNormal();
            _lastGenFishScore = score + 5;
            LTEventCenter.SendNotify("START_FADEOUT");
            LTEventCenter.SendNotify("REWARD_EXIT");
            eState = EGameState.GAME;
        }

        //使用每2帧减一的方式模拟视觉效果，实现减能量的效果
        System.Collections.IEnumerator _DecreaseEnergy()
        {
            // Takes one point every two frames, so a full 100 takes 200 frames, about 3.3 s at 60
            // fps.
            while(_energyCount > 0 )
            {
                yield return null;
                yield return null;
                _energyCount--;
                LTEventCenter.SendNotify("UPDATE_ENERGY");
            }
        }

        public void AddToken(int addNum)
        {
            this.tokenCount += addNum;
            LTEventCenter.SendNotify("UPDATE_TOKEN");
        }

        public void AddCoin(int addNum)
        {
            this._coinCount += addNum;
            // addCoinCount tracks this run's gain and is reset by a fresh StartGame, while the
            // total is persisted at once.
            addCoinCount += addNum;
            LTEventCenter.SendNotify("UPDATE_COIN");
            LocalData.instance.SaveInt(COIN_KEY, _coinCount);
            LocalData.instance.SaveAll();
        }
    }
}
