/// <summary>
/// Views in ViewManager's registration order. EmptyView is 0, the default and the "no view" value.
/// </summary>
public enum ViewIndex
{
    EmptyView = 0,
    MenuView,
    ArcadeView,
    VersusView,
    PrepareFightView,
    SettingView,
    CreditView,
    PauseView,
    HelpView,
    SelectModeView,
    ShopView,
    RewardView,
    IAPShopView,
    TutorialView,
    CasinoView,
    TournamentChooseFighterView,
    TournamentMainView,
    TournamentRewardView
}
