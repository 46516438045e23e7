/*
 * Pages through tutorial panels, keeping only the panel at currentIndex active. Next and previous
 * wrap around at both ends; Back returns to the main menu behind a loading screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialView : View
{
    public GameObject[] tutorialStep;

    /// <summary>
    /// Not reset in Setup, so the page reached last time is shown again when the view is set up
    /// anew.
    /// </summary>
    private int currentIndex = 0;

    public override void Setup(ViewParams viewParams)
    {
        SetupContent();
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();
    }

    public void OnNext()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        currentIndex++;
        // Wraps forward: with 3 panels, Next from index 2 returns to 0.
        if (currentIndex >= tutorialStep.Length)
        {
            currentIndex = 0;
        }
        SetupContent();

    }

    public void OnPre()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        currentIndex--;
        if (currentIndex < 0)
        {
            // Wraps backward: with 3 panels, Previous from index 0 goes to 2.
            currentIndex = tutorialStep.Length - 1;
        }
        SetupContent();
    }

    private void SetupContent()
    {
        for (int i = 0; i < tutorialStep.Length; i++)
        {
            tutorialStep[i].SetActive(i == currentIndex);
        }
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
        {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView);
        });
    }
}
