/*
 * Serves as the scene entry point for online services. Awake stores the singleton and creates the
 * purchase helper, the Android platform helper and the Google Play game service. Init, which must
 * come after Awake, logs in, then loads high scores, and starts purchasing for the single
 * non-consumable remove-ads product. A new purchase or an existing receipt both end in
 * ADManager.SetRemoveAds. Other calls are forwarded to the game service, the purchase helper or
 * the platform helper.
 */
using System;
using System.Collections.Generic;
using AlnoLor;
using UnityEngine;
using UnityEngine.Purchasing;

public class GameServiceHelper : MonoBehaviour
{
    static GameServiceHelper _instance;
    ILTGameService _gameService;
    IAPHelper _iapHelper;
    ILTPlatform _ltPlatform;
    public static GameServiceHelper instance
    {
        get
        {
            return _instance;
        }
    }

    public ILTPlatform platformUtils
    {
        get
        {
            return _ltPlatform;
        }
    }

    void Awake()
    {
        _instance = this;
        _iapHelper = new IAPHelper();

        // _ltPlatform is assigned before the game service is used, because GoogleServiceHelper's
        // login reads GameServiceHelper.instance.platformUtils.
        _ltPlatform = new LTAndroidPlatform();
        _gameService = new GoogleServiceHelper();

        _ltPlatform.Init();
        _ltPlatform.InitUM("YOUR_UMENG_APP_KEY", "nox");

    }

    void _OnIAPInit()
    {
        // Once purchasing is ready, a receipt on the product restores the remove-ads state; a
        // missing product leaves it unchanged.
        Product removeAdItem = _iapHelper.GetProductInfo("selnera_pull_jump_002");
        if (removeAdItem == null)
            return;

        MainGame.ADManager.instance.SetRemoveAds(removeAdItem.hasReceipt);
    }

    public Action<float, float> onHighScoreLoaded;

    public void Init()
    {
        _gameService.Login(() =>
        {
            // The lambda reads onHighScoreLoaded only when login succeeds, so a handler assigned
            // after Init but before then still receives the scores.
            _gameService.LoadSelfHighScore(onHighScoreLoaded);
        }, null);
        _iapHelper.onHandlePurcase = _OnPurcaseCB;
        _iapHelper.Init(new List<IAPProduct>() {
            new IAPProduct(){
                productID = "selnera_pull_jump_002",
                productType = ProductType.NonConsumable
            }
        }, _OnIAPInit);
    }

    PurchaseProcessingResult _OnPurcaseCB(PurchaseEventArgs e)
    {
        switch (e.purchasedProduct.definition.id)
        {
            case "selnera_pull_jump_002":
                MainGame.ADManager.instance.SetRemoveAds(true);
                MainGame.GlobalUnit.analytics.LogEvent("No_ads");
                // Complete finishes the transaction. Unknown IDs return Pending, which leaves the
                // purchase unfinished, and a toast shows the ID.
                return PurchaseProcessingResult.Complete;
            default:
                LTEventCenter.SendNotify("OPEN_TOAST_UI", "未处理的商品ID" + e.purchasedProduct.definition.id);
                return PurchaseProcessingResult.Pending;
        }
    }
    public bool ShowLeaderBoard()
    {
        return _gameService.ShowLeaderBoard();
    }

    public void PostScore(float score)
    {
        // Sent in tenths and truncated: 12.34 becomes 123, which reads back as 12.3.
        _gameService.PostScore((long)(score*10));
        
    }

    public void BuyItem(string productID)
    {
        if(this._iapHelper.IsInitialized())
        {
            _iapHelper.BuyProductByID(productID);
        }
        else
        {
            LTEventCenter.SendNotify("OPEN_TOAST_UI", "unconnect iap server");
        }
    }

    public void RestorePurchase()
    {
        // Restoring is offered only on iPhone; elsewhere a toast is shown and nothing else
        // happens.
        if(Application.platform != RuntimePlatform.IPhonePlayer)
        {
            LTEventCenter.SendNotify("OPEN_TOAST_UI", "only avaliable on ios");
            return;
        }
        if (this._iapHelper.IsInitialized())
        {
            _iapHelper.RestorePurchases();
        }
        else
        {
            LTEventCenter.SendNotify("OPEN_TOAST_UI", "unconnect iap server");

        }
    }

    public void GoToMarket()
    {
        this._ltPlatform.GoToMarket();
    }
}
