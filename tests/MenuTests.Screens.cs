// The menu screens' cases: the intro's load, the gift screens, the map's pages, the prototype
// configuration and the module stats window.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public sealed partial class MenuTests
{
    [Fact]
    public void TheIntroLoadsLevel1Once()
    {
        int loads = 0;
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        world.SkipGifts();
        world.Wait(2);
        Assert.Equal(1, loads);
    }

    [Fact]
    public void AnEmptyBasisGiftIsSkippedOnTheWayToTheMap()
    {
        Returning();
        world.Win(1);
        GameObject.Find("GiftByLevelView").GetComponent<GiftByLevelView>().SetBasisList(new List<Basis> { null });
        for (int n = 0; n < 20 && GameObject.Find("HideClick") != null; n++)
            world.Click("HideClick");
        Assert.DoesNotContain("GiftByLevelView", world.Screen);
    }

    [Fact]
    public void AMapPageSwipedBackMidSlideIsShown()
    {
        Returning();
        world.Click("RightClick");
        world.Wait(0.2f);
        world.Click("LeftClick");
        world.Wait(1);
        Assert.Contains("Page1/Mission1", world.Screen);
    }

    [Fact]
    public void ABlockedPrototypePickedWhileOneIsOpenLeavesItOpen()
    {
        Returning();
        world.Click("ShowPrototypePanel", "Prototype1", "Prototype4", "BasisClick");
        Assert.Contains("upgradePanel/damageValue \"8000\"", world.Screen);
    }

    // A stat is read only in the device's own number format: 0,5 where the separator is a dot and
    // 0.5 where it is a comma are shown as written, not as 5.
    [Fact]
    public void ModuleStatsAreReadInTheDevicesNumberFormat()
    {
        Returning();
        Messenger<string, int, int>.Broadcast("show_iteraction_module_window", "DamageUp\nDamageIncrease:0,5", 1, 0, MessengerMode.DONT_REQUIRE_LISTENER);
        Assert.Contains("DescritpionLabel \"modules/DamageIncrease: [55ff55]0,5\"", world.Screen);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Messenger<string, int, int>.Broadcast("show_iteraction_module_window", "DamageUp\nDamageIncrease:0.5", 1, 0, MessengerMode.DONT_REQUIRE_LISTENER);
            Assert.Contains("DescritpionLabel \"modules/DamageIncrease: [55ff55]0.5\"", world.Screen);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
