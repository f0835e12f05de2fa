/*
 * Drives the money bar, store and heart button through simulated clicks and frame steps, and
 * checks that balances, owned items and ad settings change on screen and survive a restart. Prefs
 * are seeded as Key=Value strings passed to TestGame.Start. Restart quits the host, which writes
 * prefs to TestGame.PrefsPath, and then loads the scene from that file, so every check after it
 * reads saved state. Scene.Click returns whether the click reached a live, enabled button, which
 * is how locked controls are detected.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
    static MoneyBar Money { get { return MoneyBar.Instance; } }
    static StoreController Store { get { return StoreController.Instance; } }
    static bool Active(string name) { return Scene.Find(name).activeInHierarchy; }
    /// <summary>
    /// A button's caption and price live in named child labels, so this is how its owned or
    /// for-sale state is read.
    /// </summary>
    static string Text(string button, string label) { return Utils.GetChildByName(Scene.Find(button), label).GetComponent<UILabel>().text; }

    /// <summary>Quits (the game saves its prefs) and starts again from the saved file.</summary>
    static void Restart()
    {
        Host.Quit();
        Scene.Load(TestGame.PrefsPath);
    }

    [Fact]
    public void MoneyIsEarnedSpentSavedAndOpensTheStore()
    {
        TestGame.Start();
        Assert.Equal("1000$", Money.lable.text);
        Money.AddMoney(50);
        Assert.Equal(1050, Money.money);
        // A default start shows 1000; adding 50 gives 1050, and spending 2000 from 1050 leaves the
        // label at 0$, not a negative amount.
        Money.cashMoney(2000);
        Assert.Equal("0$", Money.lable.text);
        Money.AddMoney(70);

        // Hiding is delayed: after one frame the button is still up and after 0.1 s it is gone.
        // Showing it again needs 0.15 s before it takes clicks.
        Money.ShowShopButton(false);
        Host.RunFrames(1);
        Assert.True(Active("ShopButton"));
        Host.RunSeconds(0.1f);
        Assert.False(Active("ShopButton"));
        Money.ShowShopButton(true);
        Host.RunSeconds(0.15f);
        Assert.True(Scene.Click("ShopButton"));
        Assert.True(Store.m_storeWindow.activeSelf);

        // Only the 70 added after the balance reached zero remains, and it must come back both in
        // the field and on the label.
        Restart();
        Assert.Equal(70, Money.money);
        Assert.Equal("70$", Money.lable.text);
        TestGame.NoErrors();
    }

    [Fact]
    public void StoreOpensOnATabLocksItsButtonsAndCloses()
    {
        TestGame.Start();
        int shown = 0;
        Store.OnShowStore += () => shown++;
        // The first argument picks the opening tab, so SkinsPanel shows and HatsPanel stays
        // hidden; the event counter proves one call raises OnShowStore once.
        Store.ShowStore("SkinsButton", "");
        Host.RunSeconds(0.15f);
        Assert.Equal(1, shown);
        Assert.True(Active("SkinsPanel") && !Active("HatsPanel"));
        Assert.True(InputController.Instance.isFocus);
        Assert.True(Active("BannerStore"));
        Assert.Contains(Flurry.Events, e => e.Name == "Open_Store");
        Assert.False(Active("ShopButton"));

        Assert.True(Scene.Click("HeartsButton"));
        Assert.True(Active("HeartsPanel") && !Active("SkinsPanel"));
        // With the store disabled, even a freshly shown tab refuses clicks; enabling it again
        // makes the same button answer.
        Store.SetEnabledStore(false);
        Store.ShowStore("HatsButton", "");
        Assert.False(Scene.Click("CapButton"));
        Store.SetEnabledStore(true);
        Assert.True(Scene.Click("CapButton"));

        Assert.True(Scene.Click("CloseStoreButton"));
        Host.RunSeconds(0.15f);
        Assert.False(Store.m_storeWindow.activeSelf);
        Assert.False(InputController.Instance.isFocus);
        Assert.False(Active("BannerStore"));
        Assert.True(Active("ShopButton"));
        TestGame.NoErrors();
    }

    [Fact]
    public void BuyingPaysEquipsAndDressesTheNextCharacter()
    {
        TestGame.Start("WasBriefing=1", "PlayerMoney=400");
        // The knife costs 150: 400 becomes 250, and the button then shows a plain caption and an
        // empty price.
        Assert.True(Scene.Click("KnifeButton"));
        Assert.Equal(250, Money.money);
        Assert.Equal("knife", Text("KnifeButton", "Caption"));
        Assert.Equal("", Text("KnifeButton", "Price"));
        Assert.Equal("Knife", WeaponController.Instance.GetCurrentWeapon().name);
        Assert.Equal(1, PlayerPrefs.GetInt("Knife"));

        Scene.Click("ShopButton");
        Assert.True(Scene.Click("CapButton"));
        Assert.Equal("Cap", TestGame.Hero.hatPivot.GetChild(0).name);
        Scene.Click("SkinsButton");
        Host.RunFrames(1);
        Assert.True(Scene.Click("ZombieButton"));
        Assert.Equal("Zombie", TestGame.Hero.model.renderer.materials[0].name);
        // The cap and the zombie skin together spend the remaining 250, leaving 0.
        Assert.Equal(0, Money.money);
        Assert.Equal("zombie", Text("ZombieButton", "Caption"));

        // At 0$ the 200$ robot can't be bought: the money popup opens, the caption keeps its buy
        // prefix and the zombie material stays.
        Scene.Click("RobotButton");
        Assert.True(InputController.Instance.guiPopupWindow.m_window.activeSelf);
        Assert.Equal("buy robot", Text("RobotButton", "Caption"));
        Assert.Equal("200$", Text("RobotButton", "Price"));
        Assert.Equal(0, PlayerPrefs.GetInt("Robot"));
        Assert.Equal("Zombie", TestGame.Hero.model.renderer.materials[0].name);

        // Pausing writes the current hat before any quit; the restart then restores hat, skin and
        // knife ownership.
        Host.Pause(true);
        Assert.Equal("Cap", PlayerPrefs.GetString("currentHat"));
        Restart();
        Assert.Equal("Cap", TestGame.Hero.hatPivot.GetChild(0).name);
        Assert.Equal("Zombie", TestGame.Hero.model.renderer.materials[0].name);
        Assert.Equal("knife", Text("KnifeButton", "Caption"));
        TestGame.NoErrors();
    }

    [Fact]
    public void HeartsRestoreStrengthAndAreBoughtInTheStore()
    {
        TestGame.Start("WasBriefing=1", "PlayerHearts=1", "PlayerMoney=400");
        // With one heart, a 5-point hit followed by the heart button brings strength back to 10
        // and the count to 0.
        TestGame.Hero.Damage(5f);
        Assert.True(Scene.Click("HeartButton"));
        Assert.Equal(10f, TestGame.Hero.currStrength);
        Assert.Equal("0", HeartButton.Instance.lable.text);

        TestGame.Hero.Damage(5f);
        // With no hearts left, the button opens the store on the hearts tab instead, and strength
        // stays at 5.
        Scene.Click("HeartButton");
        Assert.True(Store.m_storeWindow.activeSelf && Active("HeartsPanel"));
        Assert.Equal(5f, TestGame.Hero.currStrength);

        // The five-heart pack costs the whole 400, adds 5 hearts and closes the store by itself.
        Assert.True(Scene.Click("HeartPack5"));
        Assert.Equal(5, HeartButton.Instance.HeartCount);
        Assert.Equal(0, Money.money);
        Assert.False(Store.m_storeWindow.activeSelf);

        Restart();
        Assert.Equal(5, HeartButton.Instance.HeartCount);
        HeartButton.Instance.AddHearts(95);
        // 5 + 95 = 100, which the label shows as 99+.
        Assert.Equal("99+", HeartButton.Instance.lable.text);
        TestGame.NoErrors();
    }

    [Fact]
    public void InAppOpensTheOfferWallBuysCoinsAndSwitchesAdsOff()
    {
        TestGame.Start();
        Assert.True(ChartboostController.Instance.IsEnabled);
        Assert.False(Active("BannerHide"));
        Store.ShowStore("HeartsButton", "");
        Assert.True(Scene.Click("InAppButton"));
        Assert.Equal(TapjoyViewType.OFFERWALL, TapjoyPlugin.OpenView);

        TestGame.Hero.Damage(100f);
        // Purchase is called directly, after the hero is drained. It lifts the balance to 2000,
        // turns off Chartboost and periodic interstitials and shows BannerHide; the restart proves
        // the ad settings are saved.
        Scene.Find("InAppButton").GetComponent<GuiInAppButton>().Purchase();
        Assert.Equal(2000, Money.money);
        Assert.False(ChartboostController.Instance.IsEnabled);
        Assert.False(Velvovex.AdServer.EnableShowPeriodicInterstitial);
        Assert.True(Active("BannerHide"));

        // 30 Tapjoy points add 30, so 2000 becomes 2030.
        TapjoyPlugin.EarnTapPoints(30);
        Assert.Equal("2030$", Money.lable.text);

        Restart();
        Assert.False(ChartboostController.Instance.IsEnabled);
        Assert.True(Active("BannerHide"));
        TestGame.NoErrors();
    }

    [Fact]
    public void NothingIsPaidOrGivenWhenARuleSaysNo()
    {
        TestGame.Start("WasBriefing=1", "PlayerMoney=100", "PlayerHearts=0");
        TestGame.Hero.Damage(100f);
        // With the hero drained by a 100-point hit, the one-argument AddMoney adds nothing, while
        // passing false adds the 5 and gives 105.
        Money.AddMoney(5);
        Assert.Equal(100, Money.money);
        Money.AddMoney(5, false);
        Assert.Equal(105, Money.money);

        Money.clickEnabled = false;
        Scene.Click("ShopButton");
        Assert.False(Store.m_storeWindow.activeSelf);

        // Without a Gun prefs line, the click only opens the money popup and equips nothing;
        // closing the popup must also drop input focus.
        Scene.Click("GunButton");
        Assert.True(InputController.Instance.guiPopupWindow.m_window.activeSelf);
        Assert.Null(WeaponController.Instance.GetCurrentWeapon());
        Assert.True(Scene.Click("CloseMoneyPopup"));
        Assert.False(InputController.Instance.isFocus || InputController.Instance.guiPopupWindow.m_window.activeSelf);

        // The ball needs no purchase: its caption has no buy prefix, and equipping it leaves the
        // balance at 105.
        Assert.Equal("ball", Text("BallButton", "Caption"));
        Assert.True(Scene.Click("BallButton"));
        Assert.Equal("Ball", WeaponController.Instance.GetCurrentWeapon().name);
        Assert.Equal(105, Money.money);

        Store.ShowStore("HeartsButton", "");
        // 105 is short of the 400 pack, so the popup opens over the store and no hearts are added;
        // focus stays after the popup closes because the store is still open.
        Scene.Click("HeartPack5");
        Assert.True(InputController.Instance.guiPopupWindow.m_window.activeSelf);
        Assert.True(Store.m_storeWindow.activeSelf);
        Assert.Equal(0, HeartButton.Instance.HeartCount);
        Assert.Equal(105, Money.money);
        Assert.True(Scene.Click("CloseMoneyPopup"));
        Assert.True(InputController.Instance.isFocus);
        Store.HideStore(false);

        HeartButton.Instance.AddHearts(1);
        TestGame.Hero.ReestablishAllStrength();
        // A 2-point hit from full strength leaves 8, and the button then keeps its one heart and
        // restores nothing, unlike the 5-point hit in the hearts test.
        TestGame.Hero.Damage(2f);
        Scene.Click("HeartButton");
        Assert.Equal(1, HeartButton.Instance.HeartCount);
        Assert.Equal(8f, TestGame.Hero.currStrength);
        TestGame.NoErrors();
    }

    [Fact]
    public void HeartsAreResetBeforeTheTutorialIsDone()
    {
        // Without WasBriefing the saved 7 hearts are replaced by 2; with it, they are kept.
        TestGame.Start("PlayerHearts=7");
        Assert.Equal(2, HeartButton.Instance.HeartCount);
        TestGame.Start("WasBriefing=1", "PlayerHearts=7");
        Assert.Equal(7, HeartButton.Instance.HeartCount);
    }
}
