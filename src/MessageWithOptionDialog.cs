using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a message with two buttons: the option (OnOptionButton) and the default one (OnBackButton).
/// Either closes the dialog first and then runs its action. isWatchAds marks the option as an ad.
/// </summary>
public class MessageWithOptionDialog : BaseDialog
{
    public Text LBL_MESSAGE;
    public Text LBL_OPTION;
    public Text LBL_DEFAULT_OPTION;
    public GameObject OBJ_WATCH_ADS;

    MessageWithOptionDialogParams p;

    public override void Setup(DialogParams dialogParams)
    {
        p = dialogParams as MessageWithOptionDialogParams;
        LBL_MESSAGE.text = p.msg;
        LBL_OPTION.text = p.option;
        LBL_DEFAULT_OPTION.text = string.IsNullOrEmpty(p.defaultOption) ? "Back" : p.defaultOption;
        OBJ_WATCH_ADS.SetActive(p.isWatchAds);
    }

    public void OnOption()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.HideAndRun(this, p.OnOptionButton);
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        DialogManager.HideAndRun(this, p.OnBackButton);
    }

    public void CloseDialogClicked()
    {
        OnBack();
    }
}
