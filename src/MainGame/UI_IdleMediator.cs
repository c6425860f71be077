/*
 * Runs the idle screen shown between runs. It opens the view, wires its buttons, and keeps coins,
 * no-ads state, high score and new-item markers current through broadcast messages. Newly unlocked
 * item names are queued and shown as notices one at a time, each closed notice pulling the next.
 * Once the view is up, the logo closes and the sign-in or guide screen opens, and a pointer-down
 * on the background starts a run.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using AlnoLor;
using AlnoLor.UI;
using AlnoLor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MainGame
{
	class UI_IdleMediator : UIMediator
	{
		private static Action tf;
		
		/// <summary>
		/// Unlocked item names waiting to be shown; first in, first out, so notices appear in the
		/// order the unlocks arrived.
		/// </summary>
		private Queue<string> _cacheNewItems = new Queue<string>();

		protected override void _OnBindUI()
		{
			_BindUI<UI_Idle>();
		}

		protected override void _OnRegistMsg()
		{
			_RegistMsg("OPEN_IDLE_UI", _OnOpenUI);
			_RegistMsg("ON_LOAD_HIGH_SCORE", _HandleLoadHighScore);
			_RegistMsg("NEW_ITEM_COUNT_CHANGED", _HandleNewItemChange);
			_RegistMsg("NEW_ITEM_UNLOCKED", _HandleNewItemUnlock);
			_RegistMsg("UPDATE_COIN", _HandleUpdateCoin);
			_RegistMsg("NOTICE_CLOSED", _HandleNoticeClosed);
			_RegistMsg("NOADS_CHANGE", _HandleNoAdsChange);
			
		}

		protected override void _OnBindUIEvent()
		{
			base._OnBindUIEvent();
			// Triggers are cleared before adding, so binding again does not stack a second
			// pointer-down handler that would start the run twice.
			_GetUI<UI_Idle>().img_bg.triggers.Clear();
			var entry = new EventTrigger.Entry
			{
				eventID = EventTriggerType.PointerDown
			};
			entry.callback.AddListener(_HandlePointDown);
			_GetUI<UI_Idle>().img_bg.triggers.Add(entry);
			_GetUI<UI_Idle>().onClick_btn_music_on = _OnClickMusicOn;
			_GetUI<UI_Idle>().onClick_btn_music_off = _OnClickMusicOff;
			_GetUI<UI_Idle>().onClick_btn_noads = _OnClickNoADs;
			_GetUI<UI_Idle>().onClick_btn_rank = _OnClickRank;
			_GetUI<UI_Idle>().onClick_btn_shop = _OnClickShop;
			_GetUI<UI_Idle>().onClick_btn_set = _OnClickSet;
			_GetUI<UI_Idle>().onClick_btn_restore = _OnClickRestore;
			_GetUI<UI_Idle>().onClick_btn_facebook = _OnClickFB;
			_GetUI<UI_Idle>().onClick_btn_chest = _OnClickChest;
		}

		protected override void _OnOpenUI(object o)
		{
			// The shop unlock check is broadcast before the base open. Any unlock names it sends
			// synchronously are therefore queued before _OnAllUIShowed takes the first one.
			LTEventCenter.SendNotify("SHOP_UNLOCK_CHECK");
			base._OnOpenUI(o);
		}

		protected override void _OnAllUIShowed()
		{
			base._OnAllUIShowed();
			
			// Calling the notice-closed handler directly shows the first queued notice, if any.
			// The rest follow as each notice broadcasts NOTICE_CLOSED.
			_HandleNoticeClosed(null);

			UIRoot.instance.CloseLogo(() =>
			{
				var data = GlobalUnit.signManager.GetCurrentSignDay();
				// shouldShow is cleared on the returned data before the sign screen opens. When it
				// is not set, the guide screen is requested instead, and that screen opens only
				// once anyway.
				if (data.shouldShow)
				{
					data.shouldShow = false;
					LTEventCenter.SendNotify("OPEN_UI_Sign");
				}
				else
				{
					LTEventCenter.SendNotify("OPEN_UI_Guide");
				}

				// Idle music starts after the logo closes; the fight mediator stops this track
				// when the run HUD shows.
				GlobalUnit.audioManager.PlayAudio(AudioIDs.DEAD_BG);

			});
		}

		protected override void _OnAllUIHide()
		{
			base._OnAllUIHide();
			// Hiding with the settings panel still open counts as having seen the Facebook entry.
			_UpdateFacebookRedNode();
		}

		private void _OnClickChest()
		{
			LTEventCenter.SendNotify("OPEN_UI_ChestList");
		}

		private void _OnClickHelp()
		{
			_CloseAllUI();
			LTEventCenter.SendNotify("OPEN_UI_GuidePlay");
			LTEventCenter.SendNotify("ENTER_USER_GUIDE");
		}

		private void _OnClickFB()
		{
			// Login is attempted only when the SDK is initialised. An existing session is logged
			// out first, so login always runs again with the three read permissions.
			if (FB.IsInitialized)
			{
				if (FB.IsLoggedIn)
				{
					FB.LogOut();
				}
				
				FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email", "user_friends"}, _HandleResult);
			}
			else
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "Init FaceBook Failed");
			}
		}
		
		private void _HandleResult(IResult result)
		{
			// Checks run in order: null, error text, cancel, non-empty raw result, otherwise
			// empty. Only the first match shows a toast.
			if (result == null)
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "Null Response");
				return;
			}
				
			if (!String.IsNullOrEmpty(result.Error))
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", result.Error);
			}
			else if (result.Cancelled)
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "Login Cacelled");
			}
			else if (!String.IsNullOrEmpty(result.RawResult))
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "Login Success");
			}
			else
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "Login Empty");
			}
		}

		private void _HandleNoAdsChange()
		{
			_GetUI<UI_Idle>().UpdateNoAds();
		}

		private void _HandleUpdateCoin()
		{
			_GetUI<UI_Idle>().UpdateCoin();
		}

		void _OnClickRestore()
		{
			GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
			GameServiceHelper.instance.RestorePurchase();
		}

		void _OnClickSet()
		{
			GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
			_UpdateFacebookRedNode();
			// The red-marker update runs before the toggle, so it acts only when the panel was
			// open and this click closes it.
			_GetUI<UI_Idle>().set_panel.SetActive(!_GetUI<UI_Idle>().set_panel.activeSelf);
		}

		void _UpdateFacebookRedNode()
		{
			// Gated by the watched flag, which is then persisted under the FACEBOOK key. The panel
			// must be active at the time of the call.
			if (!_GetUI<UI_Idle>().isFacebookWatched && _GetUI<UI_Idle>().set_panel.activeSelf)
			{
				_GetUI<UI_Idle>().isFacebookWatched = true;
				_GetUI<UI_Idle>().UpdateFacebookRedNode();
				LocalData.instance.SaveBool("FACEBOOK", true);
				LocalData.instance.SaveAll();
			}
		}

		void _OnClickMusicOff()
		{
			// Music off stops the idle track and plays no click sound; music on plays the click
			// after restarting the track.
			GameManager.instance.isMusicOn = false;
			GlobalUnit.audioManager.StopAudio(AudioIDs.DEAD_BG);
			_GetUI<UI_Idle>().UpdateMusicBtn();
		}

		void _OnClickMusicOn()
		{
			GameManager.instance.isMusicOn = true;
			GlobalUnit.audioManager.PlayAudio(AudioIDs.DEAD_BG);
			_GetUI<UI_Idle>().UpdateMusicBtn();
			GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
		}

		void _OnClickRank()
		{
			GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
			// ShowLeaderBoard returning false is reported to the player as a toast.
			if (!GameServiceHelper.instance.ShowLeaderBoard())
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "unconnect game service");
			}
		}

		void _OnClickShop()
		{
			GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
			_CloseAllUI();
			// Argument 1 marks the shop as opened from idle, so its back button returns here
			// rather than to the dead screen.
			LTEventCenter.SendNotify("OPEN_SHOP_UI", 1);
		}

		void _OnClickNoADs()
		{
			GlobalUnit.audioManager.PlayOneShot(AudioIDs.BUTTON);
			// When ads are already removed, a toast replaces the purchase; otherwise a purchase
			// starts with a fixed product id.
			if (ADManager.instance.isRemovedAds)
			{
				LTEventCenter.SendNotify("OPEN_TOAST_UI", "不能重复购买去广告");
			}
			else
			{
				GameServiceHelper.instance.BuyItem("selnera_pull_jump_002");
			}
		}

		void _HandleNoticeClosed(object o)
		{
			// One notice opens per call; an empty queue does nothing.
			if (_cacheNewItems.Count > 0)
			{
				var s = _cacheNewItems.Dequeue();
				LTEventCenter.SendNotifyObj("OPEN_UI_Notice", new NoticeData()
				{
					content = s,
					title = "SKIN UNLOCKED"
				});
			}
		}

		void _HandleNewItemUnlock(object o)
		{
			var s = o as string;
			// Payloads that are not strings, or are empty, are dropped rather than queued.
			if (string.IsNullOrEmpty(s))
			{
				return;
			}
			_cacheNewItems.Enqueue(s);
		}

		void _HandleNewItemChange(object o)
		{
			_GetUI<UI_Idle>().UpdateRedNode();
		}

		void _HandleLoadHighScore(object o)
		{
			_GetUI<UI_Idle>().UpdateTopScoreDisplay();
		}

		void _HandlePointDown(BaseEventData data)
		{
			// The idle view closes and the fight HUD opens before PRESS_START is sent, so the HUD
			// is up when the run begins.
			_CloseAllUI();
			LTEventCenter.SendNotify("OPEN_UI_Fight");
			LTEventCenter.SendNotify("PRESS_START");
			GlobalUnit.analytics.LogEvent("Start");
		}
	}
}
