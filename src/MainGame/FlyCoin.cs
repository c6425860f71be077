/*
 * Animates a collected coin flying from its world position to the on-screen coin counter, then
 * destroys it.
 */
using UnityEngine;
using AlnoLor;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using AlnoLor.UI;
using MainGame.Common;
//------------------------------------------------------------------------------
namespace MainGame
{
	class FlyCoin : MonoBehaviour
	{
        void Start()
        { 
            
            // The collider is turned off first so the flying coin no longer registers contacts.
            var coinCollider = GetComponent<Collider2D>();
            coinCollider.enabled = false;

             
            var coinPos = AlnoLor.UI.UIManager.instance.Get<UI_Coin>().img_token.transform.position;
            // The UI icon is projected to screen space through the UI camera and then back into
            // the world through the main camera. z is set to the camera-to-coin distance so the
            // target lands at the coin's depth.
            coinPos = UnityEngine.RectTransformUtility.WorldToScreenPoint(UIRoot.instance.uiCamera, coinPos);
            coinPos.z = Mathf.Abs(Camera.main.transform.position.z - transform.position.z );

            var targetPos = Camera.main.ScreenToWorldPoint(coinPos);
            targetPos.x += 2.2f;
            targetPos.y += -0.5f;
            // Sequence: a 0.5 s hop in place, then a 0.5 s move to the target. During the first
            // 0.5 s the coin also turns half a turn about y and back. The object is destroyed at
            // the end.
            var seq = DOTween.Sequence().Append(transform.DOJump(transform.position, 1f, 1, 0.5f).SetEase(Ease.Linear)).Append(transform.DOMove(targetPos, 0.5f)).Insert(0, transform.DORotate(new Vector3(0, 180f, 0), 0.25f)).Insert(0.25f, transform.DORotate(new Vector3(0, 0, 0), 0.25f)).
                AppendCallback(()=> {
                    Destroy(gameObject);
                });

            seq.Play();
             

        }
    }
}
