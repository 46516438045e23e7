using UnityEngine.UI;

/// <summary>
/// Shows MessageDialogParams.msg; OK closes it and then runs OnButtonOK, if any.
/// </summary>
public class MessageDialog : BaseDialog
{
    public Text LBL_MESSAGE;

    MessageDialogParams p;

    public override void Setup(DialogParams dialogParams)
    {
        p = dialogParams as MessageDialogParams;
        LBL_MESSAGE.text = p != null ? p.msg : string.Empty;
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.HideAndRun(this, p != null ? p.OnButtonOK : null);
    }

    public void CloseDialogClicked()
    {
        OnOK();
    }
}
