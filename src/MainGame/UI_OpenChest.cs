/*
 * Runs the chest-opening screen. _OnPreShow resets to a closed chest: it picks one of three chest
 * models by cacheItem's chest level, loads the sprite, poses the opening animation at its first
 * frame and hides the effects. OpenChest then plays the animation and shows the effects. After one
 * second, _OnHandleOpen fills the reward row from a template, reveals the items one by one,
 * switches some ride rewards with ChangeToCoin and finally shows btn_collect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using AlnoLor.UI;
using AlnoLor;
using AlnoLor.Res;

namespace MainGame
{
    public class UI_OpenChest : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_OpenChest";
        public const string CLOSE_ID = "CLOSE_UI_OpenChest";
        public Image bg;
        public Image img_chest;
        public GameObject baoxiang_ani;
        public GameObject baoxiang_jin;
        public GameObject baoxiang_mu;
        public GameObject baoxiang_shi;
        public GameObject jinbi_guiji;
        public Button btn_open;
        public Image scrollView;
        public GameObject rewardCotent;
        public Button btn_collect;

        public Action onClick_btn_open;
        public Action onClick_btn_collect;
        public ShopItem cacheItem;
        private List<ChestReward> _rewardList;
        private LTMarkObj[] _markObjs;


        public UI_OpenChest() {
            _uiData.uiName = "UI_OpenChest";
            _uiData.pkgName = "Assets/data/ui/ui_openChest.prefab";
        }

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            bg = _uiSeeker.SeekUI<Image>("*bg");
            img_chest = _uiSeeker.SeekUI<Image>("*img_chest");
            baoxiang_ani = _uiSeeker.SeekUI<GameObject>("*img_chest/*baoxiang_ani");
            baoxiang_jin = _uiSeeker.SeekUI<GameObject>("*img_chest/*baoxiang_ani/*baoxiang_jin");
            baoxiang_mu = _uiSeeker.SeekUI<GameObject>("*img_chest/*baoxiang_ani/*baoxiang_mu");
            baoxiang_shi = _uiSeeker.SeekUI<GameObject>("*img_chest/*baoxiang_ani/*baoxiang_shi");
            jinbi_guiji = _uiSeeker.SeekUI<GameObject>("*img_chest/*baoxiang_ani/*jinbi_guiji");
            btn_open = _uiSeeker.SeekUI<Button>("*btn_open");
            scrollView = _uiSeeker.SeekUI<Image>("*scrollView");
            rewardCotent = _uiSeeker.SeekUI<GameObject>("*scrollView/Viewport/*rewardCotent");
            btn_collect = _uiSeeker.SeekUI<Button>("*btn_collect");


            btn_open.onClick.AddListener(delegate ()
            {
				if (onClick_btn_open != null)
				{
					onClick_btn_open.Invoke();
				}
			}
			);
            btn_collect.onClick.AddListener(delegate ()
            {
				if (onClick_btn_collect != null)
				{
					onClick_btn_collect.Invoke();
				}
			}
			);

            // Collected once at load. The entries whose markStr is effect are switched on and off
            // as the chest's effects.
            _markObjs = baoxiang_ani.GetComponentsInChildren<LTMarkObj>();
        }

        protected override void _OnPreShow()
        {
            scrollView.gameObject.SetActive(false);
            btn_open.gameObject.SetActive(true);
            btn_collect.gameObject.SetActive(false);
            // A known level leaves one model active: HIGH shows jin, MIDDLE shows shi and NORMAL
            // shows mu. Any other value leaves all three as they were.
            switch (cacheItem.chestData.level)
            {
                case EChestType.HIGH:
                    baoxiang_jin.SetActive(true);
                    baoxiang_shi.SetActive(false);
                    baoxiang_mu.SetActive(false);
                    break;
                case EChestType.MIDDLE:
                    baoxiang_jin.SetActive(false);
                    baoxiang_shi.SetActive(true);
                    baoxiang_mu.SetActive(false);
                    break;
                case EChestType.NORMAL:
                    baoxiang_jin.SetActive(false);
                    baoxiang_shi.SetActive(false);
                    baoxiang_mu.SetActive(true);
                    break;
                default:
                    break;
            }
            img_chest.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>(cacheItem.imagePath);
            base._OnPreShow();
            // Play, rewinding baoxian_ani to time 0, Sample and Stop together pose the chest at
            // the clip's first frame without animating it. The clip name must match the one on the
            // Animation.
            baoxiang_ani.GetComponent<Animation>().Play();
            baoxiang_ani.GetComponent<Animation>()["baoxian_ani"].time = 0;
            baoxiang_ani.GetComponent<Animation>().Sample();
            baoxiang_ani.GetComponent<Animation>().Stop();
            foreach (var item in _markObjs)
            {
                if (item.markStr == "effect")
                {
                    item.gameObject.SetActive(false);
                }
            }
            jinbi_guiji.gameObject.SetActive(false);
            bg.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// The rewards are stored for _OnHandleOpen and the open button is hidden. The animation
        /// then plays from its first-frame pose, and _OnHandleOpen is scheduled one second later.
        /// </summary>
        public void OpenChest(List<ChestReward> rewardList)
        {
            _rewardList = rewardList;
            btn_open.gameObject.SetActive(false);
            baoxiang_ani.GetComponent<Animation>().Play();
            foreach (var item in _markObjs)
            {
                if (item.markStr == "effect")
                {
                    item.gameObject.SetActive(true);
                }
            }
            _AutoAddTimer(1, _OnHandleOpen, 1);
        }

        /// <summary>
        /// Does no work of its own; it only invokes onFinished when one is given.
        /// </summary>
        public void CollectChest(Action onFinished)
        {
            if (onFinished != null)
            {
                onFinished.Invoke();
            }
        }

        private void _DeActiveAll()
        {
            scrollView.gameObject.SetActive(false);
            bg.gameObject.SetActive(false);
            btn_collect.gameObject.SetActive(false);
            baoxiang_jin.SetActive(false);
            baoxiang_shi.SetActive(false);
            baoxiang_mu.SetActive(false);
            foreach (var item in _markObjs)
            {
                if (item.markStr == "effect")
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        private void _OnHandleOpen()
        {
            scrollView.gameObject.SetActive(true);
            // DestroyImmediate removes the child at once, so childCount drops on each pass; with a
            // deferred Destroy the count would not change and the loop would not end. Child 0 is
            // kept as the template.
            while (rewardCotent.transform.childCount > 1)
            {
                GameObject.DestroyImmediate(rewardCotent.transform.GetChild(1).gameObject);
            }
            var goTemplate = rewardCotent.transform.GetChild(0).gameObject;
            goTemplate.SetActive(false);
            for (int i = 0; i < _rewardList.Count; i++)
            {
                var data = _rewardList[i];
                var newItem = GameObject.Instantiate(goTemplate);
                // Passing false keeps the clone's local layout values rather than its world
                // position, so it lines up inside the row like the template.
                newItem.transform.SetParent(goTemplate.transform.parent, false);
                newItem.GetComponent<UIRewardItem>().Refresh(data);
                // Reveals are staggered by 0.3 s per index, so three rewards appear at 0, 0.3 and
                // 0.6 s. Each reveal is followed 0.01 s later by a scroll to the row's right end.
                LTTimeManager.instance.AddTimer(i * 0.3f, delegate () {
                    newItem.SetActive(true);
                    LTTimeManager.instance.AddTimer(0.01f, delegate () {
                        scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
                    }, 1);
                }, 1);
            }
            // Fires at count × 0.3 s, e.g. 0.9 s for three rewards, after the last reveal. An
            // empty list fires at 0 and shows btn_collect with no items.
            LTTimeManager.instance.AddTimer(_rewardList.Count * 0.3f, delegate ()
            {
                // The loop starts at 1 to skip the template. A nonzero id is looked up as a ride,
                // and the item gets ChangeToCoin when the ride's currentCount exceeds
                // maxRequireCount or its rideType is PERFECTIVE.
                for (int i = 1; i < rewardCotent.transform.childCount; i++)
                {
                    var item = rewardCotent.transform.GetChild(i).GetComponent<UIRewardItem>();
                    var itemData = item.rewardData;
                    if (itemData.id != 0)
                    {
                        var data = RideManager.instance.GetRideData(itemData.id);
                        if (data != null)
                        {
                            if (data.currentCount > data.maxRequireCount || data.rideType == ERideState.PERFECTIVE)
                            {
                                item.ChangeToCoin();
                            }
                        }
                    }
                }
                btn_collect.gameObject.SetActive(true);
            }, 1);
        }
    }
}
