/// <summary>
/// Shows the controls; it only opens and closes.
/// </summary>
public class HelpDialog : BaseDialog
{
    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        DialogManager.Hide(this);
    }
}
