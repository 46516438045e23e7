/// <summary>
/// Offer dialog for the Noel fighter pack (ShopManager.PackNoel_Fighters), shop pack index 21.
/// Same flow as BuyComboPack2Dialog.
/// </summary>
public class NoelPackDialog : BaseDialog
{
    private int m_PackIndex = 21;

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
}
