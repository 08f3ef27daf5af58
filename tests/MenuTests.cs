/*
 * Tests the menu side of the game in small scenes: stored options, the localization manager, the
 * language menu, the main menu, the pack purchase panel and the reward roulette. Each test builds
 * only the components it needs with Make and Go. It advances time with Host.Frame and Host.Run. It
 * checks scene changes through SceneManager and sounds through Played. The option tests call
 * Host.ReloadPrefs between writing and reading, so they check what survives a reload of the stored
 * preferences, not only what stays in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void OptionsAreStoredKeptAcrossARestartAndRestored()
    {
        // Defaults are checked before anything is written: no jams, smoke effects on.
        Assert.Equal(0, GameOptions.GetJams());
        Assert.True(GameOptions.GetSmokeEffects());
        GameOptions.SetJams(5);
        GameOptions.SetLightStrikes(2);
        GameOptions.SetSmokeEffects(false);
        GameOptions.SetUnlimitedAmmo(true);
        GameOptions.SetFlip(true);
        GameOptions.SetScreenOrientation(2);
        GameOptions.SetAutoReload(true);
        GameOptions.SetAccelerometer(true);
        GameOptions.SetVolumeGunFire(0.3f);
        GameOptions.SetVolumeCasings(0.2f);
        GameOptions.SetScale(1.5f);
        GameOptions.SetLinearRecoil(0.5f);
        GameOptions.SetRotationalRecoil(0.25f);
        GameOptions.SetLanguage("loc_ar");
        // Every value set above must survive this reload for the asserts below to pass.
        Host.ReloadPrefs();

        // The plain getters do not return the stored number: a stored 5 jams reads as 50 and a
        // stored 2 light strikes as 10. GetJams(true) gives back the 5 as it was set.
        Assert.Equal(50, GameOptions.GetJams());
        Assert.Equal(5, GameOptions.GetJams(true));
        Assert.Equal(10, GameOptions.GetLightStrikes());
        Assert.False(GameOptions.GetSmokeEffects());
        Assert.True(GameOptions.GetUnlimitedAmmo() && GameOptions.GetFlip() && GameOptions.GetAutoReload() && GameOptions.GetAccelerometer());
        Assert.Equal(2, GameOptions.GetScreenOrientation());
        Assert.Equal(new[] { 0.3f, 0.2f, 1.5f, 0.5f, 0.25f }, new[] { GameOptions.GetVolumeGunFire(), GameOptions.GetVolumeCasings(), GameOptions.GetScale(), GameOptions.GetLinearRecoil(), GameOptions.GetRotationalRecoil() });
        Assert.Equal("loc_ar", GameOptions.GetLanguage());

        // RestoreDefault resets the numbers and flags but keeps the chosen language. Only
        // ResetLanguage clears it, after which the language falls back to loc_en.
        GameOptions.RestoreDefault();
        Assert.Equal(0, GameOptions.GetLightStrikes());
        Assert.False(GameOptions.GetFlip());
        Assert.Equal(new[] { 1f, 0.5f, 1f, 1f, 1f }, new[] { GameOptions.GetVolumeGunFire(), GameOptions.GetVolumeCasings(), GameOptions.GetScale(), GameOptions.GetLinearRecoil(), GameOptions.GetRotationalRecoil() });
        Assert.True(GameOptions.IsLanguageConfigured());
        GameOptions.ResetLanguage();
        Assert.False(GameOptions.IsLanguageConfigured());
        Assert.Equal("loc_en", GameOptions.GetLanguage());
    }

    [Fact]
    public void LocalizationLoadsTheChosenLanguage()
    {
        // A LocalizedText on a Text takes its key's value once the manager has started, which
        // takes one frame.
        var text = Make<Text>("Title");
        text.gameObject.AddComponent<LocalizedText>().key = "Weapon_Modifications";
        var manager = Make<LocalizationManager>("Localization");
        Host.Frame();
        Assert.Equal("Weapon Modifications", text.text);
        Assert.False(manager.IsRTL());
        // A missing key yields this fixed message rather than null or an exception.
        Assert.Equal("Localized text not found", manager.GetLocalizedValue("Nothing"));

        manager.LoadLocalizedText("loc_ar");
        Assert.True(manager.IsRTL());
        Assert.Equal("تعديلات السلاح", manager.GetLocalizedValue("Weapon_Modifications"));

        // Loading an unknown language logs an error and leaves no table, so even a key that worked
        // before now misses.
        Assert.Contains("ta null", Logged(() => manager.LoadLocalizedText("loc_xx")));
        Assert.Equal("Localized text not found", manager.GetLocalizedValue("Weapon_Modifications"));

        // A second manager is gone within one frame, so the first stays the single instance.
        var second = Make<LocalizationManager>("Localization 2");
        Host.Frame();
        Assert.True(second == null);
        Assert.Same(manager, LocalizationManager.instance);
    }

    [Fact]
    public void LanguageMenuGoesOnToTheMenu()
    {
        SceneManager.LoadScene("MenuLanguage");
        Make<LocalizationManager>();
        var menu = Make<MenuLanguage>();
        Host.Frame();
        Assert.Equal("MenuLanguage", SceneManager.GetActiveScene().name);

        // Picking a language stores it, switches the manager to right-to-left for Arabic and loads
        // the Menu scene at once.
        menu.SetLanguage("loc_ar");
        Assert.True(LocalizationManager.instance.IsRTL());
        Assert.Equal("loc_ar", GameOptions.GetLanguage());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // Once a language is stored, the language menu passes straight on to Menu during its first
        // frame.
        SceneManager.LoadScene("MenuLanguage");
        Make<MenuLanguage>();
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MainMenu()
    {
        // Time scale starts at zero so the test can show that the menu sets it back to 1 on start.
        Time.timeScale = 0;
        GameOptions.SetLanguage("loc_en");
        var panels = new[] { Go(), Go(), Go() };
        Make<Constant>().statePanels = panels;
        var menu = Make<Menu>();
        Host.Frame();
        Assert.Equal(1, Time.timeScale);

        // Show plays one click and leaves only the third of the Constant state panels active.
        menu.Show();
        Assert.Equal(1, Played("UI_Click"));
        Assert.Equal(new[] { false, false, true }, Array.ConvertAll(panels, g => g.activeSelf));

        menu.LoadScene("Range");
        Assert.Equal("Range", SceneManager.GetActiveScene().name);
        // A changed scale followed by RestoreDefault must still read back as 1 after the reload
        // below.
        GameOptions.SetScale(1.4f);
        GameOptions.RestoreDefault();
        // Asking for the language menu clears the stored language and opens MenuLanguage, and the
        // cleared state survives the reload.
        menu.LanguageSelection();
        Assert.False(GameOptions.IsLanguageConfigured());
        Assert.Equal("MenuLanguage", SceneManager.GetActiveScene().name);
        menu.Quit();
        Assert.True(Host.quit);
        Host.ReloadPrefs();
        Assert.Equal(1, GameOptions.GetScale());
        Assert.False(GameOptions.IsLanguageConfigured());
    }

    /// <summary>
    /// Builds a weapon list with one entry per pack id. Each entry's texture is named after its
    /// pack, and the asserts tell previews apart by object identity.
    /// </summary>
    static MenuWeaponSelection Weapons(params string[] packs)
    {
        var selection = Make<MenuWeaponSelection>();
        selection.imgPreview = Make<RawImage>();
        foreach (string pack in packs)
            selection.weaponEntries.Add(new MenuWeaponSelection.MenuWeaponEntry { dlc_id = pack, textPreview = new Texture { name = pack } });
        return selection;
    }

    [Fact]
    public void PackPanelListsItsWeaponsSellsAndRewards()
    {
        var weapons = Weapons("", "pack1", "pack1", "pack2");
        var panel = Make<MenuPackContent>("Pack");
        panel.content = Make<Transform>("Content", panel.transform).gameObject;
        panel.prefabItem = Make<RawImage>("Item", panel.content.transform).gameObject;
        panel.prefabItem.SetActive(false);
        panel.panelError = Go("Error");
        panel.buy_Android = Go();
        panel.buy_iOS = Go();
        Host.Frame();
        Assert.True(panel.buy_Android.activeSelf);
        Assert.False(panel.buy_iOS.activeSelf);

        // Init adds one item per weapon in the pack beside the hidden template. pack1 has two
        // weapons, giving three children, and child 2 shows entry 2's preview.
        panel.Init("pack1", weapons);
        Assert.Equal(3, panel.content.transform.childCount);
        Assert.Same(weapons.weaponEntries[2].textPreview, panel.content.transform.GetChild(2).GetComponent<RawImage>().texture);
        // Items from the previous pack are gone after a frame. pack2 has one weapon, leaving the
        // template plus one active item.
        panel.Init("pack2", weapons);
        Host.Frame();
        Assert.Equal(2, panel.content.transform.childCount);
        Assert.True(panel.content.transform.GetChild(1).gameObject.activeSelf);

        // A reward already taken today keeps the panel open. An older date lets the rewarded ad
        // run and close the panel.
        PlayerPrefs.SetString("last_reward", DateTime.Now.ToString("yyyy-MM-dd"));
        panel.RewardedAd();
        Assert.True(panel.gameObject.activeSelf);
        PlayerPrefs.SetString("last_reward", "2020-01-01");
        panel.RewardedAd();
        Assert.False(panel.gameObject.activeSelf);

        panel.Init("pack1", weapons);
        panel.Buy();
        Assert.Equal(4, Played("UI_Click"));
        // A failed purchase shows the error panel, which hides itself within 2.6 seconds.
        panel.OnPurchaseFailed();
        Assert.True(panel.panelError.activeSelf);
        Host.Run(2.6f);
        Assert.False(panel.panelError.activeSelf);

        // A finished purchase puts the selected entry's preview into the selection image, closes
        // the panel and plays the success sound once.
        weapons.selectedIndex = 2;
        panel.OnPurchaseDone();
        Assert.Same(weapons.weaponEntries[2].textPreview, weapons.imgPreview.texture);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, Played("UI_Buy_Success"));
    }

    [Fact]
    public void RewardRouletteEndsOnADlcWeapon()
    {
        var weapons = Weapons("", "pack1", "", "pack2", "pack2");
        var reward = Make<MenuReward>();
        reward.imgCurrent = Make<RawImage>();
        Host.Frame();
        // Init returns an index into weaponEntries, and the roulette must land on an entry whose
        // pack id is not empty.
        int id = reward.Init(weapons.GetAllWeaponEntries());
        var chosen = weapons.weaponEntries[id];
        Assert.NotEqual("", chosen.dlc_id);
        // Within ten seconds the roulette stops, shows the chosen preview and closes. On the way
        // it clicks more than 15 times and plays the reward sound once.
        Host.Run(10);
        Assert.False(reward.gameObject.activeSelf);
        Assert.Same(chosen.textPreview, reward.imgCurrent.texture);
        Assert.Equal(1, Played("UI_Reward"));
        Assert.True(Played("UI_Click") > 15);
    }
}
