/// <summary>
/// Adds 15 zeni through DataManager in Setup, so every showing of the dialog grants it again. OnOK
/// and CloseDialogClicked only play the click and hide.
/// </summary>
public class DailyLoginDialog : BaseDialog
{
    public DailyLoginDialog()
    {

    }

    public override void Setup(DialogParams dialogParams)
    {
        SingletonMono<DataManager>.I.AddZeni(15);
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }
}
