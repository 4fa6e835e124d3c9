/*
 * Checks spending in-game cash on hearts, the cash shop's rows, billing through GoogleIAB, and the
 * heart maximum offer from the map and from inside a stage. A buy with no
 * GoogleIAB.PayNextPurchase just before it logs "not paid", so each paid test calls it once before
 * each purchase. StartGame restarts confirm that the results were saved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	[Fact]
	public void HeartsAreBoughtWithCashAndTooLittleCashLeadsToTheShop()
	{
		// Setting the heart timestamp to now keeps the heart counts below down to the charges
		// alone.
		StartWithSave(u => { u.userInfo.CASH = 20; u.userInfo.HEART = 1; u.userInfo.FINAL_HEART_UPDATE = DateTime.Now; });
		ToStageMap();
		player.Send("StageTop", "HeartPlusClk");
		player.Send("MoonChargePop(Clone)", "OnClickCharge2");
		Assert.Equal("Charged.", Text("PopUp(Clone)/MsgText"));
		// Charge2 takes 15 of the 20 cash and adds 3 hearts, going from 1 to 4.
		Assert.Equal(5, Game.userData.userInfo.CASH);
		Assert.Equal(4, Game.userData.userInfo.HEART);
		player.Send("PopUp(Clone)", "OkButtonClk");

		player.Send("StageTop", "HeartPlusClk");
		player.Send("MoonChargePop(Clone)", "OnClickCharge3");
		Assert.Equal("Not enough cash. Open the shop?", Text("PopUp(Clone)/MsgText"));
		Assert.Equal(5, Game.userData.userInfo.CASH);
		player.Frame();
		// One frame later, two popups are counted, and the camera's eventReceiverMask is 0 while
		// they are open.
		Assert.Equal(2, Game.popUpCount);
		Assert.Equal(0, (int)Game.mainCamera.GetComponent<UICamera>().eventReceiverMask);
		player.Send("PopUp(Clone)", "YESButtonClk");
		Assert.NotNull(Find("PurChasePop(Clone)"));

		StartGame();
		Assert.Equal(4, Game.userData.userInfo.HEART);
	}

	[Fact]
	public void BillingRefusesAPurchaseOfTheRowsOwnProduct()
	{
		StartWithSave(u => { u.userInfo.CASH = 3; });
		ToStageMap();
		player.Send("StageTop", "GoldPlusClk");
		// No PayNextPurchase precedes this buy, so the billing log reads not paid, the failure
		// message shows and cash stays at 3.
		player.Send("PurChasePop(Clone)/purchaseItem3", "ClickBuy");
		Assert.Contains("GoogleIAB.purchaseProduct " + Game.googleProductID[3] + ": not paid", Debug.Lines);
		Assert.Equal("The payment failed.", Text("PopUp(Clone)/MsgText"));
		Assert.Equal(3, Game.userData.userInfo.CASH);
	}

	[Fact]
	public void APaidPurchaseGrantsTheRowsCashOrTheHeartMaximum()
	{
		StartWithSave(u => { u.userInfo.CASH = 3; u.userInfo.HEART = 0; u.userInfo.FINAL_HEART_UPDATE = DateTime.Now; });
		ToStageMap();
		player.Send("StageTop", "GoldPlusClk");
		GoogleIAB.PayNextPurchase();
		player.Send("PurChasePop(Clone)/purchaseItem2", "ClickBuy");
		Assert.Equal("The payment succeeded.", Text("PopUp(Clone)/MsgText"));
		// Row 2 adds 110 cash to the 3 already held, giving 113.
		Assert.Equal(113, Game.userData.userInfo.CASH);
		player.Send("PopUp(Clone)", "OkButtonClk");
		player.Send("PurChasePop(Clone)", "CloseClk");
		player.Run(1);

		// With HEART at 0, starting stage 1 brings up the heart maximum offer. Paying it must
		// raise HEARTMAX to 7 and close the offer, and both values must survive the restart.
		player.Send("Stages(Clone)/TransPanel/IconTrans/Stage1", "StageClk");
		player.Send("StagePop(Clone)", "StartButtonClk");
		GoogleIAB.PayNextPurchase();
		player.Send("PurchaseHeartMaxPopUp(Clone)", "OnClickPuchase");
		Assert.Equal(7, Game.userData.HEARTMAX);
		Assert.Null(Find("PurchaseHeartMaxPopUp(Clone)"));

		StartGame();
		Assert.Equal(113, Game.userData.userInfo.CASH);
		Assert.Equal(7, Game.userData.HEARTMAX);
	}

	[Fact]
	public void EachCashPackRowShowsItsOwnAmountAndPrice()
	{
		StartWithSave(u => { });
		ToStageMap();
		player.Send("StageTop", "GoldPlusClk");
		for (int i = 0; i < 5; i++)
		{
			// Each of the five rows must show its own googleProductCashMoney amount and
			// googleProductUSD price, with the price's decimal point expected as 'c'.
			Assert.Equal(Game.googleProductCashMoney[i].ToString(), Digits("PurChasePop(Clone)/purchaseItem" + i + "/nmgrNum"));
			Assert.Equal(Game.googleProductUSD[i].Replace('.', 'c'), Digits("PurChasePop(Clone)/purchaseItem" + i + "/nmgrSum"));
		}
	}

	[Fact]
	public void APaidHeartMaximumClosesItsOfferInPlay()
	{
		StartStage(1, 5);
		Game.userData.userInfo.HEART = 0;
		Game.userData.userInfo.FINAL_HEART_UPDATE = DateTime.Now;
		// A retry from the pause menu with no hearts opens the same offer during play. The log
		// check fails if closing it sent a message that found no receiver.
		player.Send("3MatchCtl(Clone)", "OnClickCancel");
		player.Send("Pause_Game(Clone)", "RetryClk");
		GoogleIAB.PayNextPurchase();
		player.Send("PurchaseHeartMaxPopUp(Clone)", "OnClickPuchase");
		Assert.Equal(7, Game.userData.HEARTMAX);
		Assert.Null(Find("PurchaseHeartMaxPopUp(Clone)"));
		Assert.DoesNotContain(Debug.Lines, l => l.Contains("has no receiver"));
	}
}
