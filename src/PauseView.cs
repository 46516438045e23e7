/*
 * Pause menu for a running match. Entering it pauses the in-game manager and freezes game time,
 * and each way out (resume, exit, home) restores the time scale before leaving. Tournament mode
 * changes the exit label and reveals the home button. Exit and home return to the menu view and
 * show an interstitial unless the remove-ads pack is owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseView : View
{
    public Text ExitText;
    public Button HomeButton;

    public PauseView()
    {
    }

    public override bool PreWalkIn()
    {
        SingletonMono<InGameManager>.I.OnPause();
        // Zero time scale halts time-scaled updates, so every leaving method sets it back to 1
        // first, or the next screen would stay frozen.
        Time.timeScale = 0f;
        ExitText.text = (SingletonMono<GameManager>.I.gameMode != GameMode.TOURNAMENT) ? "EXIT" : "QUIT TOURNAMENT";
        HomeButton.gameObject.SetActive(SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT);
        return base.PreWalkIn();
    }

    public void OnResume()
    {
        Time.timeScale = 1f;
        SingletonMono<InGameManager>.I.OnResume();
        ViewManager.BackEmptyWithView(ViewIndex.EmptyView, null, null);
    }

    public void OnExit()
    {
        Time.timeScale = 1f;
        if (SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT)
        {
            // A quit from a tournament is recorded as an ended game with false before the state
            // clears to the tournament rather than the menu.
            Singleton<TournamentManager>.I.PlayerEndGame(false);
            SingletonMono<GameManager>.I.ClearToTournament();
        }
        else
        {
            SingletonMono<GameManager>.I.ClearToMenu();
        }
        ViewManager.BackEmptyWithView(ViewIndex.MenuView, null, () => SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene));
        if (!Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads"))
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
    }

    public void OnHome()
    {
        Time.timeScale = 1f;
        SingletonMono<GameManager>.I.ClearToMenu();
        ViewManager.BackEmptyWithView(ViewIndex.MenuView, null, () => SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene));
        if (!Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.removeads"))
        {
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
    }

    public void OnHelp()
    {
        ViewManager.SwitchView(ViewIndex.HelpView);
    }
}
