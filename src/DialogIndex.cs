/// <summary>
/// Dialogs in DialogManager.SetupPool order. MenuView adds offsets to BuyComboPack1Dialog and
/// BuyFighterPack1Dialog, so those runs (ComboPack 1-2; FighterPack 1-4, 50, All) must stay
/// consecutive.
/// </summary>
public enum DialogIndex
{
    None = 0,
    MessageDialog,
    ExitGameDialog,
    DailyLoginDialog,
    BuyZeniDialog,
    MessageWithOptionDialog,
    BuyDiamondDialog,
    BuyStarterPackDialog,
    BuyComboPack1Dialog,
    BuyComboPack2Dialog,
    YesNoDialog,
    BoosterDialog,
    AchievementDialog,
    BuyFighterPack1Dialog,
    BuyFighterPack2Dialog,
    BuyFighterPack3Dialog,
    BuyFighterPack4Dialog,
    BuyFighterPack50Dialog,
    BuyFighterPackAllDialog,
    RatingDialog,
    GiftCodeDialog,
    NoelPackDialog,
    NoelGiftDialog,
    BoosterDialogAfterBuyIAP,
    DailyRewardDialog,
    HelpDialog,
    ShowIAPCharacterDialog,
    BuyFighterPack5Dialog,
    BuyFighterPack6Dialog,
    BuyFighterPack7Dialog,
    BuyFighterPack8Dialog
}
