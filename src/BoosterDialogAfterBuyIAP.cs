/// <summary>
/// Starts a match with all three boosters on. OnNext and OnPlayWithAllBoosters both set the power,
/// HP and KI flags on GameManager before calling OnPlay, without checking the game mode or any
/// saved booster stock and without spending any. OnBack and OnCloseAfterPurchase only play the
/// click and hide. Setup ignores its params.
/// </summary>
public class BoosterDialogAfterBuyIAP : BaseDialog
{
    public BoosterDialogAfterBuyIAP()
    {
    }

    public override void Setup(DialogParams dialogParams)
    {
    }

    public void OnNext()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GameManager>.I.BoostPower = true;
        SingletonMono<GameManager>.I.BoostHp = true;
        SingletonMono<GameManager>.I.BoostKi = true;

        SingletonMono<GameManager>.I.OnPlay();

        DialogManager.Hide();
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

    public void OnPlayWithAllBoosters()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GameManager>.I.BoostPower = true;
        SingletonMono<GameManager>.I.BoostHp = true;
        SingletonMono<GameManager>.I.BoostKi = true;

        SingletonMono<GameManager>.I.OnPlay();

        DialogManager.Hide();
    }

    public void OnCloseAfterPurchase()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        DialogManager.Hide();
    }

}
