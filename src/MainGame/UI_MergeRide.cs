/*
 * Shows a ride model inside a dialog. After the dialog appears, the model named by cacheData is
 * loaded asynchronously and posed under img_icon, and it is destroyed again when the dialog hides.
 * cacheData must be set before showing, and the ok button forwards clicks to onClick_btn_ok.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AlnoLor.UI;
using AlnoLor.Res;
using AlnoLor;

namespace MainGame
{
    public class UI_MergeRide : BaseUGUI
    {
        public const string OPEN_ID = "OPEN_UI_MergeRide";
        public const string CLOSE_ID = "CLOSE_UI_MergeRide";
        public Image bg;
        public Image img_icon;
        public Button btn_ok;

        public Action onClick_btn_ok;
        public RideData cacheData;

        /// <summary>
        /// The single model instance this dialog owns. It is replaced on each successful load and
        /// destroyed in _OnHidden.
        /// </summary>
        private GameObject _cacheObj;

        public UI_MergeRide() {
            _uiData.uiName = "UI_MergeRide";
            _uiData.pkgName = "Assets/data/ui/ui_mergeRide.prefab";
        }

        protected override void _OnLoaded()
        {
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            
            bg = _uiSeeker.SeekUI<Image>("*bg");
            img_icon = _uiSeeker.SeekUI<Image>("*img_icon");
            btn_ok = _uiSeeker.SeekUI<Button>("*btn_ok");


            btn_ok.onClick.AddListener(delegate ()
            {
				if (onClick_btn_ok != null)
				{
					onClick_btn_ok.Invoke();
				}
			}
			);
        }

        protected override void _OnShowed()
        {
            base._OnShowed();
            LTABLoader.instance.LoadDataAsync(cacheData.modelPath, delegate (bool result, UnityEngine.Object obj)
            {
                if (result)
                {
                    // Destroying the previous instance first keeps repeated shows from stacking
                    // several models under img_icon.
                    if (_cacheObj != null)
                    {
                        GameObject.Destroy(_cacheObj);
                    }

                    _cacheObj = GameObject.Instantiate(obj) as GameObject;
                    var arr = _cacheObj.GetComponentsInChildren<LTMarkObj>();
                    foreach (var item in arr)
                    {
                        // Children marked effect are switched off, so only the model itself
                        // appears in the dialog.
                        if (item.markStr == "effect")
                        {
                            item.gameObject.SetActive(false);
                        }
                    }
                    // Parenting happens before the local values are set, so cacheData's position,
                    // Euler rotation and scale all apply relative to img_icon.
                    _cacheObj.transform.SetParent(img_icon.transform);
                    _cacheObj.transform.localPosition = cacheData.position;
                    _cacheObj.transform.localRotation = Quaternion.Euler(cacheData.rotation);
                    _cacheObj.transform.localScale = cacheData.scale;
                    // The loaded prefab needs an Animation with an idle clip. SetLayerEx then
                    // moves the instance to layer 5.
                    _cacheObj.GetComponent<Animation>().Play("idle");
                    _cacheObj.SetLayerEx(5);
                }
                else
                {
                    Debug.LogError("加载失败");
                }
            });
        }

        protected override void _OnHidden()
        {
            base._OnHidden();
            GameObject.Destroy(_cacheObj);
        }
    }
}
