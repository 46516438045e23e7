/*
 * Shows the zeni amount from BuyZeniDialogParams as x followed by the number, so 200 gives x200.
 * Both buttons only play the click and hide.
 */
using UnityEngine.UI;

public class BuyZeniDialog : BaseDialog
{
    public Text LBL_ZENI;

    public BuyZeniDialog()
    {
    }

    public override void Setup(DialogParams dialogParams)
    {
        // A params object of any other type makes the as cast give null, and reading p.zeni then
        // throws.
        BuyZeniDialogParams p = dialogParams as BuyZeniDialogParams;
        LBL_ZENI.text = string.Format("x{0}", p.zeni);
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
