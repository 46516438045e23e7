/*
 * Shop screen that shows zeni and diamond balances, a time-limited starter pack, diamond-to-zeni
 * trades, a rewarded video, and IAP packs. Setup and WalkedIn both call Refresh, and purchases
 * refresh through ViewManager.RefreshView, so the labels follow DataManager. The rewarded-video
 * path reuses BuyZeniWithDiamond with a zero price, so it grants zeni and shows the same result
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPShopView : View
{
	public GameObject OBJ_STARTER_PACK;

	public Text LBL_ZENIE;

	public Text LBL_DIAMOND;

	public GameObject[] OBJ_FIRSTPURCHASE;

	public override void Setup(ViewParams viewParams)
	{
		Refresh();
	}

	public override bool PreWalkIn()
	{
		// Asks UI2DManager for the shop 2D UI before the base walk-in check runs.
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.SHOP);
		return base.PreWalkIn();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
		Refresh();
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public override void Refresh()
	{
		LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();
		LBL_DIAMOND.text = SingletonMono<DataManager>.I.diamond.ToString();
		// The starter pack hides once it is bought or once 86400 seconds have passed since
		// saveData.starterPackTime; at 90000 seconds it stays hidden.
		if (Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.starterpack"))
		{
			OBJ_STARTER_PACK.SetActive(false);
		}
		else if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 86400.0)
		{
			OBJ_STARTER_PACK.SetActive(false);
		}
		else
		{
			OBJ_STARTER_PACK.SetActive(true);
		}
		bool hasFirstPurchaseBonus = SingletonMono<DataManager>.I.hasFirstPurchaseBonus;
		for (int i = 0; i < OBJ_FIRSTPURCHASE.Length; i++)
		{
			OBJ_FIRSTPURCHASE[i].SetActive(value: false);
		}
		// includeInactive also reaches CheckIAP components under hidden objects, such as a hidden
		// starter pack.
		CheckIAP[] componentsInChildren = GetComponentsInChildren<CheckIAP>(includeInactive: true);
		for (int j = 0; j < componentsInChildren.Length; j++)
		{
			componentsInChildren[j].enabled = true;
		}
	}

	public void OnBuyAds()
	{
	}

	public void OnBuyZeni0()
	{
		// The arguments are price in diamonds, then zeni granted, so this trades 40 diamonds for
		// 100 zeni.
		BuyZeniWithDiamond(40, 100);
	}

	public void OnBuyZenie1()
	{
		BuyZeniWithDiamond(200, 600);
	}

	public void OnWatchAdsBuyZenie()
	{
		MessageWithOptionDialogParams messageWithOptionDialogParams = new MessageWithOptionDialogParams();
		messageWithOptionDialogParams.isWatchAds = true;
		messageWithOptionDialogParams.option = "Watch";
		messageWithOptionDialogParams.defaultOption = "Back";
		messageWithOptionDialogParams.OnBackButton = delegate
		{
		};
		messageWithOptionDialogParams.OnOptionButton = delegate
		{
			// The zeni reward comes from AdsVideoEnd_WatchForReward once the video ends.
			SingletonMono<AdsManager>.I.ShowVideo(AdsVideoEnd_WatchForReward);
		};
		messageWithOptionDialogParams.msg = string.Format("Watch ads video to get 20 Zenie!!");
		DialogManager.Show(DialogIndex.MessageWithOptionDialog, messageWithOptionDialogParams);
	}

	public void OnBuyIAPPack(int index)
	{
		SingletonMono<ShopManager>.I.BuyAGamePack(index);
	}

	private void BuyZeniWithDiamond(int diamondPrice, int zeniToBuy)
	{
		// The balance is checked first, so nothing is spent when the player is short; a zero price
		// always passes.
		if (SingletonMono<DataManager>.I.diamond < diamondPrice)
		{
			MessageDialogParams messageDialogParams = new MessageDialogParams();
			messageDialogParams.msg = "You don't have enough resources to buy!!";
			DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
			return;
		}
		SingletonMono<DataManager>.I.SpendDiamond(diamondPrice);
		SingletonMono<DataManager>.I.AddZeni(zeniToBuy);
		ViewManager.RefreshView();
		BuyZeniDialogParams buyZeniDialogParams = new BuyZeniDialogParams();
		buyZeniDialogParams.zeni = zeniToBuy;
		DialogManager.Show(DialogIndex.BuyZeniDialog, buyZeniDialogParams);
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate
		{
			ViewManager.SwitchPrevious();
		});
	}

	private void AdsVideoEnd_WatchForReward(AdsManager.AdsVideoEndError error)
	{
		if (error != AdsManager.AdsVideoEndError.None)
		{
			return;
		}
		Singleton<GameDataManager>.I.WatchAds("BUY_COIN");
		// A price of 0 grants 20 zeni through the normal purchase path, including the view refresh
		// and the result dialog.
		BuyZeniWithDiamond(0, 20);
	}
}
