/*
 * Draws one day of a sign-in reward strip. Refresh compares the cell's day with the current day to
 * choose between locked, today and claimed visuals. It then rewrites the cell when the day is the
 * last one, showing the sign reward player instead of coins.
 */
using UnityEngine;
using UnityEngine.UI;
using AlnoLor.Res;

namespace MainGame {
  internal class UISignItem : MonoBehaviour
  {

      public Text text_day;
      public Text text_context;
      public ToJShadow shaow_context;

      public GameObject img_final;

      public GameObject img_select;
      public GameObject img_old;
      public GameObject img_locked;
      public GameObject obj_select;

      public GameObject img_get;
      public GameObject img_time;
      public Image img_coin;

      /// <summary>
      /// 选中颜色
      /// </summary>
      public Color yellowColor;
      /// <summary>
      /// 锁定颜色
      /// </summary>
      public Color greeColor;

      /// <summary>
      /// 最终日白色颜色
      /// </summary>
      public Color whiteColor;

      public Color shadowColor;

      public void Refresh(int coinCount, int dayCount, int currentDay)
      {
        // Day 5 and later count as the final day.
        bool isFinal = dayCount >= 5;
        img_final.SetActive(isFinal);

        text_day.text = "Day" + dayCount;
        // A future day is locked, today is highlighted, and an earlier day shows as claimed.
        if(currentDay < dayCount)
        {
          img_time.SetActive(true);
          img_get.SetActive(false);
          img_select.SetActive(false);
          obj_select.SetActive(false);
          img_old.SetActive(false);
          img_locked.SetActive(true);
          text_context.color = greeColor;
          shaow_context.effectColor = shadowColor;
        }
        else if(currentDay == dayCount)
        {
          img_time.SetActive(false);
          img_get.SetActive(false);
          img_select.SetActive(true);
          obj_select.SetActive(true);
          img_old.SetActive(false);
          img_locked.SetActive(false);
          text_context.color = yellowColor;
          shaow_context.effectColor = shadowColor;
        }
        else
        {
          img_time.SetActive(false);
          img_get.SetActive(true);
          img_select.SetActive(false);
          obj_select.SetActive(false);
          img_old.SetActive(true);
          img_locked.SetActive(false);
          text_context.color = yellowColor;
          shaow_context.effectColor = shadowColor;
        }

        // On the final day the reward is one player. The coin count is forced to 1, the icon
        // becomes the sign player's image at 120 by 120, and the claimed and locked marks are
        // hidden whatever branch ran above. For example, currentDay 3 with dayCount 5 first sets
        // locked, then this block clears it and shows "+1".
        if(isFinal)
        {
          coinCount = 1;
            img_coin.sprite = LTABLoader.instance.LoadDataImmediate<Sprite>(ShopManager.instance.signPlayer.imagePath);
            img_coin.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
          img_old.SetActive(false);
          img_locked.SetActive(false);
          text_context.color = whiteColor;
          shaow_context.effectColor = shadowColor;
        }


        text_context.text = "+" + coinCount;
      }
  }
}
