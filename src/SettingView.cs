/*
 * Settings screen that shows the sound, music and vibration flags held by DataManager as ON/OFF
 * labels and lets the player flip each one. It also opens external pages, the credits, the help
 * and gift-code dialogs, and returns to the menu behind the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : View {

	public Text LBL_SOUND;
	public Text LBL_MUSIC;
	public Text LBL_VIBRATE;
	public override void Setup (ViewParams viewParams)
	{
		if (DataManager.I.isSoundOn) {
			LBL_SOUND.text = "ON";
		} else {
			LBL_SOUND.text = "OFF";
		}

		if (DataManager.I.isMusicOn) {
			LBL_MUSIC.text = "ON";
		} else {
			LBL_MUSIC.text = "OFF";
		}

		if (DataManager.I.isVibrateOn) {
			LBL_VIBRATE.text = "ON";
		} else {
			LBL_VIBRATE.text = "OFF";
		}

		// The background colour is chosen from the label text, so the colour always matches the
		// label that was just set: a fixed tint for ON and black for OFF.
		LBL_SOUND.transform.parent.GetComponent<Image> ().color = LBL_SOUND.text == "ON" ? new Color(17/255f,171/255f,42/255f) : Color.black;
		LBL_MUSIC.transform.parent.GetComponent<Image> ().color = LBL_MUSIC.text == "ON" ? new Color(17/255f,171/255f,42/255f) : Color.black;
		LBL_VIBRATE.transform.parent.GetComponent<Image> ().color = LBL_VIBRATE.text == "ON" ? new Color(17/255f,171/255f,42/255f) : Color.black;

	}

	public override void WalkedIn ()
	{
		GlobalGUI.I.loadUIView.EndLoadView (null);
	}

	public void OnVibrateChange(){
		AudioManager.I.PlaySound (MenuSoundIndex.CLICK);

		// Flips the stored flag, then redraws the label and its background from the new value.
		DataManager.I.isVibrateOn = !DataManager.I.isVibrateOn;
		if ( DataManager.I.isVibrateOn ) {
			LBL_VIBRATE.text = "ON";
		} else {
			LBL_VIBRATE.text = "OFF";
		}

		LBL_VIBRATE.transform.parent.GetComponent<Image> ().color = LBL_VIBRATE.text == "ON" ? new Color(17/255f,171/255f,42/255f) : Color.black;
	}

	public void OnFB(){
		// Opens an external page in the system browser.
		Application.OpenURL ("https://www.facebook.com/example-game-page");
	}


    public void OnSoundChange()
    {
		// The click sound plays only after the flag has been flipped.
		DataManager.I.isSoundOn = !DataManager.I.isSoundOn;
		if (DataManager.I.isSoundOn)
		{
			LBL_SOUND.text = "ON";
		}
		else
		{
			LBL_SOUND.text = "OFF";
		}

		LBL_SOUND.transform.parent.GetComponent<Image>().color = LBL_SOUND.text == "ON" ? new Color(17 / 255f, 171 / 255f, 42 / 255f) : Color.black;
		AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
	}

    /// <summary>
    /// Opens the credits behind the loading screen, the same as OpenCreditsFromSettings.
    /// </summary>
    public void OnCredit()
    {
		AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
		GlobalGUI.I.loadUIView.StartoadView(delegate
		{
			ViewManager.SwitchView(ViewIndex.CreditView);
		});
	}

	public void OnGiftCode(){
		DialogManager.Show (DialogIndex.GiftCodeDialog);
	}

    public void OnMusicChange()
    {
		AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
		DataManager.I.isMusicOn = !DataManager.I.isMusicOn;
		if (DataManager.I.isMusicOn)
		{
			LBL_MUSIC.text = "ON";
		}
		else
		{
			LBL_MUSIC.text = "OFF";
		}

		LBL_MUSIC.transform.parent.GetComponent<Image>().color = LBL_MUSIC.text == "ON" ? new Color(17 / 255f, 171 / 255f, 42 / 255f) : Color.black;
	}
    /// <summary>
    /// Same as OnClose: goes back to the menu view behind the loading screen.
    /// </summary>
    public void CloseToMenu()
    {
		AudioManager.I.PlaySound(MenuSoundIndex.BACK);
		GlobalGUI.I.loadUIView.StartoadView(delegate
		{
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});

	}

    public void OnClose()
    {
		AudioManager.I.PlaySound(MenuSoundIndex.BACK);
		GlobalGUI.I.loadUIView.StartoadView(delegate
		{
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}

    /// <summary>
    /// Opens the help dialog without a sound or screen change.
    /// </summary>
    public void OnControl()
    {
		DialogManager.Show(DialogIndex.HelpDialog);
	}

    public void OpenFacebookCommunity()
    {
		 Application.OpenURL("https://www.facebook.com/example-game-community");
	}

    public void OpenCreditsFromSettings()
    {
		AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
		GlobalGUI.I.loadUIView.StartoadView(delegate
		{
			ViewManager.SwitchView(ViewIndex.CreditView);
		});
	}
}
