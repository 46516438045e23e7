/// <summary>
/// Asks for a rating after some wins; it only opens and closes.
/// </summary>
public class RatingDialog : BaseDialog
{
    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        DialogManager.Hide(this);
    }
}
