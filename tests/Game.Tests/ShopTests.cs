/*
 * Checks the gem shop and the paged skin shop by pressing their buttons the way a player would,
 * then reading the results back from PlayerData and the menu objects. Each test first reaches the
 * map through ToMap. The helpers press buttons by name or by component, give gems through the
 * store currency, and render the visible skin page as a short string that one assert can compare.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The gem shop with billing, and the paged skin shop with gem purchases.</summary>
public class ShopTests : GameTest
{
	static MenuManager Menus { get { return MenuManager.instance; } }
	static IAPMenuSkins Skins { get { return MenuManager.instance.menuSkins; } }

	static void Press(string name) { Get<Button>(name).onClick.Invoke(); }
	static void Press(Component c) { c.GetComponent<Button>().onClick.Invoke(); }
	static void Gems(int n) { PlayerData.StoreAssets.GEM_CURRENCY.Give(n); }
	/// <summary>
	/// Returns the i-th child of the skin shop's button container in hierarchy order, so index 4 is
	/// always the fifth button, whichever page is shown.
	/// </summary>
	static BallSkinButton Skin(int i) { return Skins.buttons.transform.GetChild(i).GetComponent<BallSkinButton>(); }
	static string Shown()
	{
		// Builds six characters for the first six skin buttons, x when active and - when hidden,
		// followed by < and > for whichever page buttons are showing; "xxx--->" means the first
		// three skins are visible with only the next button.
		return string.Concat(Enumerable.Range(0, 6).Select(i => Skin(i).gameObject.activeSelf ? "x" : "-"))
			+ (Skins.prevButton.gameObject.activeSelf ? "<" : "") + (Skins.nextButton.gameObject.activeSelf ? ">" : "");
	}

	[Fact]
	public void GemShopPricesBillingAndAd()
	{
		ToMap();
		IAPMenuGems shop = Menus.menuGems;
		Press("SocialHUD.GemsButton");
		Assert.True(shop.IsShown());
		Assert.Equal("$0.99", shop.tinyPackPrice.text);
		Assert.Equal("$1.99", shop.radPackPrice.text);
		Assert.Equal("$4.99", shop.megaPackPrice.text);
		Assert.Equal("$9.99", shop.superplusPackPrice.text);
		Assert.True(shop.adTexts[0].enabled);

		Press("IAPMenuGems.AdButton");
		// Watching the ad raises the count to 7 without any billing.
		Assert.Equal(7, PlayerData.GetGemCount());
		Press("IAPMenuGems.TinyButton");
		// Billing has not yet been told to answer paid, so the tiny pack closes the shop and
		// leaves no loading overlay, while gems and ads stay unchanged.
		Assert.False(shop.IsShown());
		Assert.False(Menus.loadingScreenTransparent.IsShown());
		Assert.Equal(7, PlayerData.GetGemCount());
		Assert.False(PlayerData.HasAdsRemoved());

		Billing.AnswerPaid = true;
		Wait(1);
		Press("SocialHUD.GemsButton");
		Press("IAPMenuGems.SuperplusButton");
		// The superplus pack adds 600 gems, taking the count from 7 to 607, and also removes ads;
		// the next opening shows this by disabling the ad text.
		Assert.Equal(607, PlayerData.GetGemCount());
		Assert.True(PlayerData.HasAdsRemoved());
		Assert.False(Menus.loadingScreenTransparent.IsShown());
		Wait(1);
		Press("SocialHUD.GemsButton");
		Assert.False(shop.adTexts[0].enabled);
		NoErrors();
	}

	[Fact]
	public void SkinShopSelectsAndBuys()
	{
		ToMap();
		// Twenty coins lift the ball to level index 1, which is why skin 1 reads as already
		// unlocked while skin 2 still waits for level 3.
		PlayerData.AddCoins(20);
		Press("MapMenu.SkinsButton");
		Assert.True(Skins.IsShown());
		Assert.Equal("xxx--->", Shown());
		Assert.Equal("Already unlocked", Skin(1).unlockedText.text);
		Assert.Equal("Unlocked at level 3", Skin(2).unlockedText.text);
		Assert.Equal("5", Skin(2).priceText.text);

		Press(Skin(1).button);
		Assert.Equal(1, PlayerData.GetSelectedBallSkinIndex());
		// Selecting swaps the background sprites: the new choice gets selectedSprite and the
		// previous one gets deselectedSprite.
		Assert.Same(Skins.selectedSprite, Skin(1).background.sprite);
		Assert.Same(Skins.deselectedSprite, Skin(0).background.sprite);

		Press(Skins.nextButton);
		// The next page hides buttons 0 to 2, shows 3 to 5, and leaves only the back button.
		Assert.Equal("---xxx<", Shown());
		Press(Skin(4).button);
		BallPurchaseMenu buy = Menus.ballPurchaseMenu;
		Assert.True(buy.IsShown());
		Assert.Equal("15", buy.priceText.text);
		Assert.Equal("Buy Frost ball?", buy.buyText.text);
		// With 5 gems against a price of 15, the buy button opens the gem shop without spending
		// anything, and closing the gem shop returns to the purchase menu.
		Press("BallPurchaseMenu.BuyButton");
		Assert.True(Menus.menuGems.IsShown());
		Assert.Equal(5, PlayerData.GetGemCount());
		Press("IAPMenuGems.CloseButton");
		Assert.True(buy.IsShown());

		Gems(10);
		// With 15 gems the purchase spends all of them, closes back to the skin shop and selects
		// skin 4 straight away.
		Press("BallPurchaseMenu.BuyButton");
		Assert.False(buy.IsShown());
		Assert.True(Skins.IsShown());
		Assert.Equal(0, PlayerData.GetGemCount());
		Assert.Equal(4, PlayerData.GetSelectedBallSkinIndex());
		Assert.Equal("Already unlocked", Skin(4).unlockedText.text);
		Assert.Same(Skins.selectedSprite, Skin(4).background.sprite);
		Assert.Same(Skins.deselectedSprite, Skin(1).background.sprite);
		// Not logged in: the purchase waits in the cache for the next sync.
		Assert.Equal("{\"array\":[{\"gems\":15,\"skin\":4}]}", PlayerData.GetCachedBoughtSkinsJSON());

		Press("IAPMenuSkins.CloseButton");
		Wait(1);
		PlayLevel(0);
		// The bought skin is what the player's decoration shows in a level, and BuySkinButton on
		// an already unlocked skin switches it during play.
		Assert.StartsWith("SkinFrost", LevelManager.instance.player.decoration.name);
		Skins.BuySkinButton(1);
		Assert.StartsWith("SkinStriped", LevelManager.instance.player.decoration.name);
		NoErrors();
	}

	[Fact]
	public void SkinPricesUnlocksAndCache()
	{
		ToMap();
		// Skin 3 costs 15 at first and 5 once 50 coins bring the ball to level index 2, and skin 1
		// becomes free at that point.
		Assert.Equal(0, PlayerData.GetSkinPrice(0));
		Assert.Equal(15, PlayerData.GetSkinPrice(3));
		PlayerData.AddCoins(50);
		Assert.Equal(2, PlayerData.GetBallLevelIndex());
		Assert.Equal(0, PlayerData.GetSkinPrice(1));
		Assert.Equal(5, PlayerData.GetSkinPrice(3));
		Assert.True(PlayerData.IsSkinUnlocked(2));
		Assert.False(PlayerData.IsSkinUnlocked(3));

		// Buying fails for skin 2, which is already unlocked, and for skin 5; neither attempt
		// spends gems, since the 5 gems left then pay exactly for skin 3.
		Assert.False(PlayerData.TryToBuySkinWithGems(2));
		Assert.False(PlayerData.TryToBuySkinWithGems(5));
		Assert.True(PlayerData.TryToBuySkinWithGems(3));
		Assert.True(PlayerData.IsSkinUnlocked(3));
		Assert.Equal(0, PlayerData.GetGemCount());

		Gems(10);
		// A second purchase of an unlocked skin is refused and keeps the 10 gems; skin 4 then
		// costs all 10 at this level.
		Assert.False(PlayerData.TryToBuySkinWithGems(3));
		Assert.Equal(10, PlayerData.GetGemCount());
		Assert.True(PlayerData.TryToBuySkinWithGems(4));
		Assert.Equal(0, PlayerData.GetGemCount());
		// The cache gains one entry per purchase, in buying order, each recording the gems paid.
		Assert.Equal("{\"array\":[{\"gems\":5,\"skin\":3},{\"gems\":10,\"skin\":4}]}", PlayerData.GetCachedBoughtSkinsJSON());
		NoErrors();
	}

	[Fact]
	public void SegmentsPageAndSelectedSkinCloses()
	{
		ToMap();
		// Two a row, one row shown: three segments over the six buttons.
		Skins.perRow = 2;
		Press("MapMenu.SkinsButton");
		// With two buttons per page, each press steps by two buttons, both arrows show on the
		// middle page, and two back presses return to the first page.
		Assert.Equal("xx---->", Shown());
		Press(Skins.nextButton);
		Assert.Equal("--xx--<>", Shown());
		Press(Skins.nextButton);
		Assert.Equal("----xx<", Shown());
		Press(Skins.prevButton);
		Press(Skins.prevButton);
		Assert.Equal("xx---->", Shown());

		// Pressing skin 0's button closes the skin shop, whereas pressing skin 1 in
		// SkinShopSelectsAndBuys left it open.
		Press(Skin(0).button);
		Assert.False(Skins.IsShown());
		NoErrors();
	}
}
