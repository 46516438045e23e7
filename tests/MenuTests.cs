/*
 * Checks the menu, settings, credits, tutorial, help view, Escape handling and message dialogs by
 * booting the game and calling view methods by name. Source finds an AudioManager child source by
 * a name built from the music or sound index, so MainMusic and Click read the sources the game
 * plays through. Cover is the global loading view, and Top asserts the current dialog's type and
 * returns it. Settings are kept in the test's prefs, so a second Boot in one test loads what the
 * first session saved.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static AudioSource Source(string name) => SingletonMono<AudioManager>.I.transform.Find(name).GetComponent<AudioSource>();
    static AudioSource MainMusic => Source("music_" + (int)MusicIndex.MAIN);
    static AudioSource Click => Source("sound_" + (int)MenuSoundIndex.CLICK);
    static GameObject Cover => SingletonMono<GlobalGUI>.I.loadUIView.gameObject;
    /// <summary>
    /// Assert.IsType returns the dialog already cast to T.
    /// </summary>
    static T Top<T>() where T : BaseDialog => Assert.IsType<T>(DialogManager.CurrentDialog());

    [Fact]
    public void MenuOpensSettingsAndTutorialBehindTheLoadingCover()
    {
        Boot();
        Assert.False(Cover.activeSelf);
        // Called without Settle, so the cover can be seen while the menu is still showing.
        Game.Call("MenuView", "OnSetting");
        Game.Wait(0.1f);
        Assert.True(Cover.activeSelf);
        Assert.IsType<MenuView>(Game.CurrentView());
        Game.Settle();
        Assert.IsType<SettingView>(Game.CurrentView());
        Assert.False(Cover.activeSelf);

        Tap("SettingView", "OnClose");
        Tap("MenuView", "OnHowToPlay");
        Assert.IsType<TutorialView>(Game.CurrentView());
        Assert.False(Cover.activeSelf);
    }

    [Fact]
    public void SettingsTurnSoundAndMusicOffForGoodAndTheMenuStaysSilent()
    {
        Boot();
        Assert.True(MainMusic.isPlaying);
        Tap("MenuView", "OnSetting");
        var view = (SettingView)Game.CurrentView();
        // Sound is switched off by the first toggle, and no click is counted across all three
        // toggles.
        int clicks = Click.PlayCount;
        Tap("SettingView", "OnSoundChange");
        Tap("SettingView", "OnMusicChange");
        Tap("SettingView", "OnVibrateChange");
        Assert.Equal(clicks, Click.PlayCount);
        Assert.Equal("OFF", view.LBL_SOUND.text);
        // The music button's background turns black when off; when on it is the green checked
        // below.
        Assert.Equal(Color.black, view.LBL_MUSIC.transform.parent.GetComponent<Image>().color);
        Assert.Equal("OFF", view.LBL_VIBRATE.text);
        Tap("SettingView", "CloseToMenu");
        Assert.IsType<MenuView>(Game.CurrentView());
        Assert.False(MainMusic.isPlaying);
        // Quits before booting again on the same prefs.
        Game.Command("quit");

        Boot();
        Assert.False(MainMusic.isPlaying);
        Tap("MenuView", "OnSetting");
        view = (SettingView)Game.CurrentView();
        Assert.Equal("OFF", view.LBL_MUSIC.text);
        Tap("SettingView", "OnSoundChange");
        Assert.Equal("ON", view.LBL_SOUND.text);
        Assert.Equal(new Color(17 / 255f, 171 / 255f, 42 / 255f), view.LBL_SOUND.transform.parent.GetComponent<Image>().color);
        // The click source is new after the reboot, so the one play counted is from turning sound
        // back on.
        Assert.Equal(1, Click.PlayCount);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
    }

    [Fact]
    public void SettingsOpenTheirDialogsAndLinks()
    {
        Boot();
        Tap("MenuView", "OnSetting");
        Tap("SettingView", "OnControl");
        Top<HelpDialog>();
        Tap("HelpDialog", "CloseDialogClicked");
        Tap("SettingView", "OnGiftCode");
        Top<GiftCodeDialog>();
        Tap("GiftCodeDialog", "CloseDialogClicked");
        Assert.Null(DialogManager.CurrentDialog());

        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        // The link taps write an OpenURL line to the console, which is captured here; finally puts
        // stdout back even if a tap throws.
        try { Tap("SettingView", "OnFB"); Tap("SettingView", "OpenFacebookCommunity"); }
        finally { Console.SetOut(stdout); }
        Assert.Contains("OpenURL https://www.facebook.com/example-game-page", log.ToString());
        Assert.Contains("OpenURL https://www.facebook.com/example-game-community", log.ToString());
    }

    [Fact]
    public void FighterSoundsPlayOnlyWhileSoundIsOn()
    {
        Boot();
        // An AudioClip with no data is enough for the handle to build its source.
        var data = new[] { new SoundData { soundIndex = SoundIndex.JUMP, clip = new AudioClip() } };
        var loud = new GameObject("P1").AddComponent<AudioHandle>();
        loud.InitAudio(data);
        loud.PlaySound(SoundIndex.JUMP);
        // The source object is named from the owner's name and the sound's position in the data.
        Assert.True(GameObject.Find("P1_sound_0").GetComponent<AudioSource>().isPlaying);

        Data.isSoundOn = false;
        var muted = new GameObject("P2").AddComponent<AudioHandle>();
        muted.InitAudio(data);
        muted.PlaySound(SoundIndex.JUMP);
        // With sound off, no source object is made at all.
        Assert.Null(GameObject.Find("P2_sound_0"));
    }

    [Fact]
    public void CreditsGoBackToSettings()
    {
        Boot();
        Tap("MenuView", "OnSetting");
        Tap("SettingView", "OnCredit");
        Assert.IsType<CreditView>(Game.CurrentView());
        Tap("CreditView", "OnClose");
        Assert.IsType<SettingView>(Game.CurrentView());
        Tap("SettingView", "OpenCreditsFromSettings");
        Assert.IsType<CreditView>(Game.CurrentView());
        Tap("CreditView", "OnClose");
        Assert.IsType<SettingView>(Game.CurrentView());
    }

    [Fact]
    public void TutorialPagesRoundBothWaysAndLeavesToTheMenu()
    {
        Boot();
        Tap("MenuView", "OnHowToPlay");
        var steps = ((TutorialView)Game.CurrentView()).tutorialStep;
        Assert.True(steps[0].activeSelf);
        // Going back from the first page wraps to the third, and going on from there wraps to the
        // first.
        Tap("TutorialView", "OnPre");
        Assert.True(steps[2].activeSelf);
        Assert.False(steps[0].activeSelf);
        Tap("TutorialView", "OnNext");
        Assert.True(steps[0].activeSelf);
        Tap("TutorialView", "OnNext");
        Assert.True(steps[1].activeSelf);
        Tap("TutorialView", "OnBack");
        Assert.IsType<MenuView>(Game.CurrentView());
    }

    [Fact]
    public void HelpViewClosesToThePreviousView()
    {
        Boot();
        // Switched to directly; closing returns to the menu it was opened over.
        ViewManager.SwitchView(ViewIndex.HelpView);
        Game.Settle();
        Assert.IsType<HelpView>(Game.CurrentView());
        Tap("HelpView", "OnClose");
        Assert.IsType<MenuView>(Game.CurrentView());
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndClosesDialogsFirst()
    {
        Boot();
        // With no dialog open, Escape opens the exit dialog; with a dialog open, it only closes
        // that dialog.
        Game.Command("key Escape");
        Top<ExitGameDialog>();
        Tap("ExitGameDialog", "OnNo");
        Assert.Null(DialogManager.CurrentDialog());

        Tap("MenuView", "OnAdsAchievement");
        Game.Command("key Escape");
        Assert.Null(DialogManager.CurrentDialog());
        Assert.IsType<MenuView>(Game.CurrentView());

        Game.Command("key Escape");
        // The call returns false here, while the loop records a quit request.
        Assert.False(Game.Command("call ExitGameDialog.OnYes"));
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void MessageDialogsShowTheirTextAndRunThePickedAction()
    {
        Boot();
        string ran = "";
        DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams { msg = "Hello", OnButtonOK = () => ran += "ok" });
        DialogManager.Show(DialogIndex.MessageWithOptionDialog, new MessageWithOptionDialogParams
        {
            msg = "Pick", option = "Watch", OnOptionButton = () => ran += "option", OnBackButton = () => ran += "back"
        });
        Game.Settle();
        // The message dialog, shown first, is first in the list, and the option dialog is on top.
        var message = Game.Dialogs()[0];
        var option = Top<MessageWithOptionDialog>();
        Assert.Equal("Back", option.LBL_DEFAULT_OPTION.text);

        DialogManager.Hide(message);
        // The hidden message dialog is still listed; it comes back on top, text intact, once the
        // option dialog closes.
        Assert.Equal(2, Game.Dialogs().Count);
        Tap("MessageWithOptionDialog", "OnOption");
        Assert.Equal("option", ran);
        Assert.Equal("Hello", Top<MessageDialog>().LBL_MESSAGE.text);
        Tap("MessageDialog", "OnOK");
        Assert.Equal("optionok", ran);
        Assert.Empty(Game.Dialogs());
    }
}
