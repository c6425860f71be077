/*
 * Plays a checkpoint sound and animates one of three checkpoint images whenever the view is shown.
 * The three images are found once on load. On each show all three are hidden, and `cacheIndex`
 * picks the one to reveal with a fade-in and a shrink from large to normal size. Callers must set
 * `cacheIndex` before the view shows, because `_OnShowed` reads it then.
 */
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.UI;
using DG.Tweening;
using DG;

namespace MainGame
{
    public class UI_Checkpoint : BaseUGUI
    {
        public UI_Checkpoint()
        {
            _uiData.uiName = "UI_Checkpoint";
            _uiData.pkgName = "Assets/data/ui/ui_checkpoint.prefab";
        }

        public const string OPEN_ID = "OPEN_UI_Checkpoint";
        public const string CLOSE_ID = "CLOSE_UI_Checkpoint";
        public Image img_jingyu;
        public Image img_chengchuan;
        public Image img_yinwuluo;
        public int cacheIndex;

        protected override void _OnLoaded()
        {
            base._OnLoaded();
            _uiSeeker = new UISeeker(_uiData.rootObj.transform);
            img_jingyu = _uiSeeker.SeekUI<Image>("*img_jingyu");
            img_chengchuan = _uiSeeker.SeekUI<Image>("*img_chengchuan");
            img_yinwuluo = _uiSeeker.SeekUI<Image>("*img_yinwuluo");


        }

        protected override void _OnShowed()
        {
            base._OnShowed();
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.CHECK_POINT);

            img_jingyu.gameObject.SetActive(false);
            img_chengchuan.gameObject.SetActive(false);
            img_yinwuluo.gameObject.SetActive(false);


            Transform t = null;
            // Values 1 to 3 pick an image. Any other value, including the default 0, falls back to
            // `img_jingyu`.
            switch (cacheIndex)
            {
                case 1:
                    t = img_jingyu.transform;
                    break;
                case 2:
                    t = img_chengchuan.transform;
                    break;
                case 3:
                    t = img_yinwuluo.transform;
                    break;
                default:
                    t = img_jingyu.transform;
                    break;
            }

            // Alpha is zeroed before activation so that `DOFade` always starts from transparent. A
            // previous show leaves the image at full alpha, so without this reset a later show
            // would not fade in.
            Color col = t.GetComponent<Image>().color;
            col.a = 0;
            t.GetComponent<Image>().color = col;

            t.GetComponent<Image>().DOFade(1, 0.3f);
            t.gameObject.SetActive(true);
            // The image starts at ten times its size and shrinks to normal in 0.2 s, while the
            // fade runs for 0.3 s.
            t.localScale = Vector3.one * 10f;
            t.DOScale(Vector3.one, 0.2f);
        }
    }
}
