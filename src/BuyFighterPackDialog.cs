/// <summary>
/// Offers the game pack whose index is set in the public PackIndex field. Both buy handlers hide
/// the dialog and then call ShopManager with PackIndex, while OnOK and CloseDialogClicked only
/// hide. Setup does nothing, and WalkIn only runs the base behaviour.
/// </summary>
public class BuyFighterPackDialog : BaseDialog
{
    public int PackIndex;

    public BuyFighterPackDialog()
    {
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public override void Setup(DialogParams dialogParams)
    {
    }

    public override void WalkIn()
    {
        base.WalkIn();
    }

    public void OnBuyIAPPack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();

        SingletonMono<ShopManager>.I.BuyAGamePack(PackIndex);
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

        SingletonMono<ShopManager>.I.BuyAGamePack(PackIndex);
    }
}
