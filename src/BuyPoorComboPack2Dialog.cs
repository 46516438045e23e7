/*
 * Offers game pack 11 with no time limit. OnBuyIAPPack and OnBuyIAPPackAndClose hide the dialog
 * first and then pass m_PackIndex to ShopManager. OnOK and CloseDialogClicked only play the click
 * and hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPoorComboPack2Dialog : BaseDialog
{
    private int m_PackIndex = 11;

    public BuyPoorComboPack2Dialog()
    {
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public void OnBuyIAPPack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();

        SingletonMono<ShopManager>.I.BuyAGamePack(m_PackIndex);
    }

    public void CloseDialogClicked()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public void OnBuyIAPPackAndClose()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();

        SingletonMono<ShopManager>.I.BuyAGamePack(m_PackIndex);
    }
}
