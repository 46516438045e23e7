/// <summary>
/// Opened from the menu; it only opens and closes.
/// </summary>
public class AchievementDialog : BaseDialog
{
    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        DialogManager.Hide(this);
    }
}
