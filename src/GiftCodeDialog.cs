/// <summary>
/// Gift code entry opened from the settings; it only opens and closes.
/// </summary>
public class GiftCodeDialog : BaseDialog
{
    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        DialogManager.Hide(this);
    }
}
