/// <summary>
/// Offers game pack 8. OnBuyIAPPack and OnBuyIAPPackAndClose both hide the dialog before passing
/// m_PackIndex to ShopManager, so the purchase starts after this dialog is gone. OnOK and
/// CloseDialogClicked only play the click and hide.
/// </summary>
public class BuyComboPack1Dialog : BaseDialog
{
    private int m_PackIndex = 8;

    public BuyComboPack1Dialog()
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
