using UnityEngine;

/// <summary>
/// Asks before leaving the game: yes quits the application, no closes the dialog.
/// </summary>
public class ExitGameDialog : BaseDialog
{
    public void OnYes()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        Application.Quit();
    }

    public void OnNo()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        DialogManager.Hide(this);
    }
}
