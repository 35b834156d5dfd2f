/*
 * Drives the main menu through the host with a script per test and checks two things: the host's
 * printed output and the player.xml the run left in its save folder. Output is split on "> show",
 * so piece i holds the i-th show's printout followed by whatever later commands printed before the
 * next show; piece 0 is everything printed before the first show. Save builds each save folder
 * from HostRun.PastFirstRace and then applies regular-expression edits to player.xml. The last
 * test instead builds Energy in process and needs no host.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class MainMenuTests
{
    /// <summary>Title screen, play, the main panel's intro animation ends (its animation event).</summary>
    internal const string Enter = "wait 8\nclick DesktopController/m_playAsGuestButton\n"
        + "send MainController/m_mainPanel AnimationEvent_OnAnimationFinished\nwait 2\n";

    /// <summary>A save folder past the first race; with a tiger unless none, and player.xml edited by the pairs given.</summary>
    internal static string Save(bool tiger, params string[] replace)
    {
        // With tiger false the animal list is empty, so PastFirstRace adds no Animal entries and
        // leaves ActiveAnimalType as the first run wrote it.
        return HostRun.PastFirstRace(tiger ? new[] { "tiger" } : new string[0], xml =>
        {
            // Replace is read in pairs: even entries are patterns and odd entries their
            // replacements, so the count must be even or replace[i + 1] throws.
            for (int i = 0; i < replace.Length; i += 2)
            {
                // These are regular expressions, not literal text, and every match is replaced.
                // For example, "<LastHappy>\\d+" swaps the whole tick number, and
                // "<Value>10</Value>" changes each occurrence of that tag.
                xml = Regex.Replace(xml, replace[i], replace[i + 1]);
            }
            return xml;
        });
    }

    [Fact]
    public void PetShopSellsForMoneyAndDiamondsDeliversOnTheClockAndChoosesTheActiveAnimal()
    {
        HostRun run = HostRun.Start(Enter
            + "click SingleOptionPopup(Clone)/Interface/Confirm\nclick ShopController/m_buyForCashButton\nclick YesNoPopup(Clone)/Interface/Confirm\nwait 2\n"
            + "click MainMenuController/m_animalShopButton\nwait 2\nclick m_animalButtonPrefab(Clone)#1\n"
            + "click ShopController/m_buyForCashButton\nshow PopupRoot\nclick YesNoPopup(Clone)/Interface/Cancel\n"
            + "click ShopController/m_buyForDiamondsButton\nclick YesNoPopup(Clone)/Interface/Confirm\nwait 1\nshow PopupRoot\n"
            + "click YesNoPopup(Clone)/Interface/Cancel\nsleep 11\nclick ShopController/m_chooseOwnedAnimalButton\nwait 2\nshow StatusBarView\n",
            Save(false));
        string[] shows = run.Output.Split("> show");
        // The tiger is bought for cash on entry, before the first show, so its delivery message
        // lands in piece 0.
        Assert.Contains("Delivery of animal tiger completed", shows[0]);      // the first one at once
        Assert.Contains("NOT ENOUGH GOLD", shows[1]);                          // bunny: 400 > 300 left
        // Piece 2 starts at the popup shown after the diamond purchase, which offers the remaining
        // 9 s of delivery for diamonds.
        Assert.Contains("Arrives in 0h, 0m, 9s. Deliver now for 2 diamonds?", shows[2]);
        // The text after "> sleep" shows the bunny arrives on the clock: the 11 s sleep outlasts
        // the 9 s left.
        Assert.Contains("Delivery of animal bunny completed", shows[2].Split("> sleep")[1]);
        Assert.Contains("\"&soft; 300\"", shows[3]);
        Assert.Contains("\"&hard; 6\"", shows[3]);
        Assert.Contains("\"BUNNY\"", shows[3]);
        // The save must agree with the status bar, and choosing the owned bunny must have made it
        // the active animal.
        string saved = run.SavedFile("player.xml");
        Assert.Contains("<ActiveAnimalType>bunny</ActiveAnimalType>", saved);
        Assert.Contains("<Money>300</Money>", saved);
        Assert.Contains("<Diamonds>6</Diamonds>", saved);
    }

    [Fact]
    public void TrainNowCostsTheDiamondsOfTheTimeLeft()
    {
        // Bunny: 10 s delivery, 2 diamonds for all of it; after 6 s, ceil(2 * 0.4) = 1.
        HostRun run = HostRun.Start(Enter + "click MainMenuController/m_animalShopButton\nwait 2\nclick m_animalButtonPrefab(Clone)#1\n"
            + "click ShopController/m_buyForDiamondsButton\nclick YesNoPopup(Clone)/Interface/Confirm\nclick YesNoPopup(Clone)/Interface/Cancel\n"
            + "sleep 6\nclick ShopController/m_trainForDiamondsButton\nshow PopupRoot\nclick YesNoPopup(Clone)/Interface/Confirm\nwait 1\n",
            Save(true));
        // After the 6 s sleep the train-now popup is the first show, and its price follows the
        // formula in the comment above.
        Assert.Contains("Deliver Bunny now for &hard;1?", run.Output.Split("> show")[1]);
        Assert.Contains("Delivery of animal bunny completed", run.Output);
        Assert.Contains("<Diamonds>5</Diamonds>", run.SavedFile("player.xml"));
        // Splitting on the first "bunny" keeps only the text after it, so the DeliveryTime checked
        // is the bunny entry's rather than the tiger's, which comes earlier.
        Assert.Contains("<DeliveryTime>0</DeliveryTime>", run.SavedFile("player.xml").Split("bunny")[1]);
    }

    [Fact]
    public void GarageUpgradesFinishOnTheClockOrForDiamondsAndRaiseTheRating()
    {
        // The folder is kept because the second run at the end reuses it, so the upgrades bought
        // here are already in place there.
        string save = Save(true);
        HostRun run = HostRun.Start(Enter + "show StatusBarView/m_animalPanel/m_animalLevel\nclick MainMenuController/EvolveButton\nwait 2\n"
            + "click GarageController/m_upgradeForMoneyButton\nclick MusclesUpgradeButton\nclick GarageController/m_upgradeForMoneyButton\n"
            + "wait 1\nshow GarageController/m_upgradeNowDiamondsLabel\nclick GarageController/m_upgradeNowButton\nsleep 9\nshow StatusBarView\n", save);
        string[] shows = run.Output.Split("> show");
        // Piece 1 runs from the first level show through the clicks that follow it, including the
        // reflex upgrade bought for money.
        Assert.Contains("Starting upgrade of reflex. It will take 5 seconds.", shows[1]);
        Assert.Contains("\"&hard;1\"", shows[2]);
        // Muscles finish before the sleep, by the upgrade-now button. Reflex, with its 5 s,
        // finishes during the 9 s sleep.
        Assert.Contains("Upgrade muscles completed. Now it has level 1", shows[2]);
        Assert.Contains("Upgrade reflex completed. Now it has level 1", shows[2].Split("> sleep")[1]);
        Assert.Contains("\"&soft; 300\"", shows[3]);
        Assert.Contains("\"&hard; 9\"", shows[3]);
        // Each of the two upgrades is saved at level 1.
        Assert.Equal(2, Regex.Matches(run.SavedFile("player.xml"), "<Level>1</Level>").Count);

        // The rating is worked out from the engine parameters the upgrade changes add (the next start).
        string before = Regex.Match(shows[1], "m_animalLevel  \"(\\d+)\"").Groups[1].Value;
        run = HostRun.Start(Enter + "show StatusBarView/m_animalPanel/m_animalLevel\n", save);
        // The pattern is the label name, two spaces, then quoted digits. If it does not match, the
        // group is empty and int.Parse throws, which fails the test.
        string after = Regex.Match(run.Output.Split("> show")[1], "m_animalLevel  \"(\\d+)\"").Groups[1].Value;
        Assert.True(int.Parse(after) > int.Parse(before), before + " -> " + after);
    }

    [Fact]
    public void AnUpgradeSavedPastTheLastLevelOfTheSettingsCountsAsMax()
    {
        // The edited save holds muscles at level 4, which this test's name places past the
        // settings' last level.
        HostRun run = HostRun.Start(Enter + "show StatusBarView/m_animalPanel/m_animalLevel\nclick MainMenuController/EvolveButton\nwait 2\n"
            + "click MusclesUpgradeButton\nwait 1\nshow GarageController/m_upgradeDescLabel\n",
            Save(true, "<Upgrades></Upgrades>", "<Upgrades><Upgrade><UpgradeType>muscles</UpgradeType><Level>4</Level><NextLevelTime>0</NextLevelTime></Upgrade></Upgrades>"));
        string[] shows = run.Output.Split("> show");
        // The level label must still show a number, so the out-of-range level did not break the
        // rating shown.
        Assert.Matches("m_animalLevel  \"\\d+\"", shows[1]);
        Assert.Contains("\"MAX LEVEL REACHED\"", shows[2]);
    }

    [Fact]
    public void CustomizeSellsTheAttachmentForDiamonds()
    {
        HostRun run = HostRun.Start(Enter + "click MainMenuController/m_customizeButton\nwait 2\nclick m_attachmentButtonPrefab(Clone)\nclick CustomizeController/m_buyForDiamondsButton\n"
            + "show PopupRoot\nclick YesNoPopup(Clone)/Interface/Confirm\nwait 2\n", Save(true));
        Assert.Contains("Buy Deluxe for &hard;5?", run.Output.Split("> show")[1]);
        Assert.Contains("Error: Animal prefab tigerv2 not found", run.Output.Split("> show")[1]);   // the menu shows tiger v2
        // \s* allows the line breaks and indentation the saved XML may put between the two tags.
        // The colour stays 0 while the active attachment moves to v2.
        Assert.Matches("<ColorOption>0</ColorOption>\\s*<ActiveAttachment>v2</ActiveAttachment>", run.SavedFile("player.xml"));
        Assert.Contains("<Diamonds>5</Diamonds>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void PettingTheSadAnimalDropsCoinsOnceAndItGoesSadAfterItsWait()
    {
        // Petting wait: 30 s; coins: 3 to 5, 2 money each.
        string lastHappy = DateTime.Now.AddSeconds(-26).Ticks.ToString();
        // The pet button is pressed twice to check that the second petting drops nothing.
        HostRun run = HostRun.Start(Enter + "sleep 5\npress PettingZoo/m_petButton\nrelease PettingZoo/m_petButton\n"
            + "press PettingZoo/m_petButton\nrelease PettingZoo/m_petButton\nwait 10\nshow StatusBarView/m_moneyLabel\n",
            Save(true, "<LastHappy>\\d+", "<LastHappy>" + lastHappy));
        Assert.Contains("Pet went sad", run.Output.Split("> press")[0]);
        MatchCollection coins = Regex.Matches(run.Output, "amount: (\\d), itemType: reward, itemId: pettingAnimal");
        // Exactly one drop is allowed, even though the animal was petted twice.
        Assert.Single(coins);
        // Money is the save's 500 plus 2 per coin. For example, 4 coins give 508.
        string money = (500 + 2 * int.Parse(coins[0].Groups[1].Value)).ToString();
        Assert.Contains("\"&soft; " + money + "\"", run.Output.Split("> show")[1]);
        Assert.Contains("<Money>" + money + "</Money>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void EnergyAtZeroGetsTheOneFreeRefillThenRefillsCostDiamonds()
    {
        // The energy Value starts at 0, so the free-refill popup appears on entering the menu.
        string save = Save(true, "<Value>10</Value>", "<Value>0</Value>");
        HostRun run = HostRun.Start(Enter + "show PopupRoot\nclick SingleOptionPopup(Clone)/Interface/Confirm\nwait 1\n", save);
        Assert.Contains("FREE REFILL", run.Output.Split("> show")[1]);
        Assert.Contains("<Energy free_refill_used=\"true\" hustled_to_login_for_food=\"false\"><Value>10</Value>", run.SavedFile("player.xml"));

        // The second run reuses the folder with free_refill_used already true and energy at 6, so
        // refilling now costs diamonds.
        File.WriteAllText(Path.Combine(save, "player.xml"), run.SavedFile("player.xml").Replace("<Value>10</Value>", "<Value>6</Value>"));
        run = HostRun.Start(Enter + "click EnergyPanel\nshow PopupRoot\nclick EnergyPopup(Clone)/Interface/Options/BuyForPremium\nwait 1\nshow EnergyPanel\n", save);
        Assert.Contains("\"Refill for 4\"", run.Output.Split("> show")[1]);
        // After the refill, the energy panel shows 10 FillStrip entries.
        Assert.Equal(10, Regex.Matches(run.Output.Split("> show")[2], "FillStrip").Count);
        Assert.Contains("<Diamonds>6</Diamonds>", run.SavedFile("player.xml"));
        Assert.Contains("<Value>10</Value>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void EnergyComesBackOneUnitPerCooldownWhileTheGameRuns()
    {
        // Cooldown 60 s: 130 s since the restore started give 2 units.
        string start = DateTime.Now.AddSeconds(-130).Ticks.ToString();
        // This script has no Enter, so the game only idles for 8 s while energy restores.
        HostRun run = HostRun.Start("wait 8\n", Save(true, "<Value>10</Value>", "<Value>5</Value>", "<RestoreStartTime>0", "<RestoreStartTime>" + start));
        // The 130 s elapsed give 2 units: 5 + 2 = 7.
        Assert.Contains("Energy changed (before 5, after 7)", run.Output);
        Assert.Contains("<Value>7</Value>", run.SavedFile("player.xml"));
    }

    [Fact]
    public void AdsForEnergyAreFiveADayAndComeBackTheNextDay()
    {
        var energy = new Energy(new PlayerData.Energy { Value = 5 });
        // The first update on a fresh Energy makes all five ads available.
        energy.UpdateAdsRestore();
        Assert.Equal(5, energy.AdsForEnergyLeft);
        for (int i = 0; i < 5; i++)
        {
            energy.AdsForEnergyLeft--;
        }
        // A second update on the same day does not bring the used-up ads back.
        energy.UpdateAdsRestore();
        Assert.Equal(0, energy.AdsForEnergyLeft);

        // The last ad was used a day earlier with none left, so the update restores the daily
        // five.
        var yesterday = new Energy(new PlayerData.Energy { AdForEnergyUsedTime = DateTime.Now.AddDays(-1).Ticks, AdsForEnergyLeft = 0 });
        yesterday.UpdateAdsRestore();
        yesterday.UpdateAdsRestore();
        Assert.Equal(5, yesterday.AdsForEnergyLeft);
    }
}
