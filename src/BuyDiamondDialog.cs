/*
 * Shows the diamond amount from its params as x followed by the number, so 50 gives x50. Both
 * buttons only play the click and hide.
 */
using UnityEngine.UI;

public class BuyDiamondDialog : BaseDialog
{
    public Text LBL_DIAMOND;

    public BuyDiamondDialog()
    {
    }

    public override void Setup(DialogParams dialogParams)
    {
        // dialogParams must be a BuyDiamondDialogParams; with any other type the as cast yields
        // null and reading p.diamond throws.
        BuyDiamondDialogParams p = dialogParams as BuyDiamondDialogParams;
        LBL_DIAMOND.text = string.Format("x{0}", p.diamond);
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
