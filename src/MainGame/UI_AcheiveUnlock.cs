/*
 * Popup that shows a locked player item's description and its progress toward the unlock condition
 * as "current/threshold". The caller sets cacheItem before showing it. _OnPreShow refills the
 * texts each time the popup opens, and the OK button runs whatever onClick_btn_ok holds at click
 * time.
 */
using System;
using AlnoLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MainGame
{
	public class UI_AcheiveUnlock : BaseUGUI
	{
		public const String OPEN_ID ="OPEN_UI_AcheiveUnlock";
		public const String CLOSE_ID = "CLOSE_UI_AcheiveUnlock";

		public Image img_bg;
		public Text text_content;
		public Text text_progress;
		public Button btn_ok;

		public Action onClick_btn_ok;
		public ShopItem cacheItem;
		/// <summary>
		/// Only names the UI and its prefab; the widgets are found in _OnLoaded.
		/// </summary>
		public UI_AcheiveUnlock()
		{
			_uiData.uiName = "UI_AcheiveUnlock";
			_uiData.pkgName = "Assets/data/ui/ui_acheiveUnlock.prefab";
		}

		protected override void _OnLoaded()
		{
			_uiSeeker = new UISeeker(_uiData.rootObj.transform);
			img_bg = _uiSeeker.SeekUI<Image>("*img_bg");
			text_content = _uiSeeker.SeekUI<Text>("*img_bg/*text_content");
			text_progress = _uiSeeker.SeekUI<Text>("*img_bg/*text_progress");
			btn_ok = _uiSeeker.SeekUI<Button>("*img_bg/*btn_ok");

			// The lambda reads the field when clicked, so the callback can be assigned or replaced
			// after loading; a null callback is ignored.
			btn_ok.onClick.AddListener(() =>
			{
				if (onClick_btn_ok != null)
					onClick_btn_ok();
			});
		}
		/// <summary>
		/// Fills the texts before handing over to the base show step.
		/// </summary>
		protected override void _OnPreShow()
		{
			_HandleDisplayPlayer();
			base._OnPreShow();
		}
		private void _HandleDisplayPlayer()
		{
			// Items without a player config leave both texts untouched.
			if (cacheItem.playerConfig == null)
			{
				return;
			}
			text_content.text = cacheItem.desc;
			string format = "{0}/{1}";
			// Mirrors the conditions in ShopManager._RefreshShopItems, with scores cast to int for
			// display. Cancelled types, and types with no case here such as ADS, leave
			// text_progress with its previous text.
			switch (cacheItem.playerConfig.unlock_type)
			{
				case EShopItemUnlockType.SCORE:
					text_progress.text = string.Format(format,(int)GameManager.instance.selfTopScore,cacheItem.playerConfig.numb);
					break;
				case EShopItemUnlockType.HIDE:
					Debug.LogError("该类型已取消");
					break;
				case EShopItemUnlockType.HIDE_COUNT:
					Debug.LogError("该类型已取消");
					break;
				case EShopItemUnlockType.TIMES:
					text_progress.text = string.Format(format, GameManager.instance.gameCount, cacheItem.playerConfig.numb);
					break;
				case EShopItemUnlockType.HIDE_TIME:
					Debug.LogError("该类型已取消");
					break;
				case EShopItemUnlockType.SCORE_CONTINUE:
					Debug.LogError("该类型已取消");
					break;
				case EShopItemUnlockType.LOOKING:
					text_progress.text = string.Format(format, GameManager.instance.continueOpenDay, cacheItem.playerConfig.numb);
					break;
				case EShopItemUnlockType.EEVALUTION:
					text_progress.text = string.Format(format, GameManager.instance.reliveCount, cacheItem.playerConfig.numb);
					break;
				case EShopItemUnlockType.EEVALUTION_SCORE:
					text_progress.text = string.Format(format, (int)GameManager.instance.reliveScore, cacheItem.playerConfig.numb);
					break;
				case EShopItemUnlockType.COLLECTION:
					text_progress.text = string.Format(format, ShopManager.instance.playedItemCount, cacheItem.playerConfig.numb);
					break;
			}
		}
	}
}
