/*
 * Drives the in-match HUD: it counts and animates a combo number for each side on every hit, and
 * plays the ready, fight, KO, win and lose banners as coroutines. It also runs the end-of-fight
 * and next-enemy camera sequences, which end in a view or scene change. Combo state is held in
 * comboP1/comboP2 together with whether each combo text's parent object is active. A hit kills
 * running tweens, bumps or restarts the count, then chains a fade-in, a delayed fade-out and a
 * reset. ActEndFight and ActShowNewEnemy clear startShowDeadOne, and CRActShowNewEnemy waits until
 * something else sets it true.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameGUI : SingletonMono<InGameGUI>
{
    public Hub p1Hub;
    public Hub p2Hub;

    public Transform readyImg;
    public Transform fightImg;
    public Transform koImg;
    public Transform winImg;
    public Transform loseImg;

    public GameObject menuBtn;
    public GameObject pushBtn;

    public Text ComboTextP1;
    public Text ComboTextP2;

    int comboP1 = 0;
    int comboP2 = 0;

    /// <summary>
    /// Public flag polled every frame by CRActShowNewEnemy; both sequence starters set it false
    /// before their coroutines begin.
    /// </summary>
    public bool startShowDeadOne;

    public void OnPause()
    {
        ViewManager.SwitchView(ViewIndex.PauseView);
    }

    /// <summary>
    /// A hit on P1 feeds P2's combo display. Killing the tweens without completing them keeps a
    /// pending fade-out and its ResetComboP2 callback from firing mid-combo. An active parent means
    /// a combo is running, so the count goes up; otherwise it restarts at 1.
    /// </summary>
    public void OnP1GetHit()
    {
        DOTween.Kill(ComboTextP2.transform, false);
        DOTween.Kill(ComboTextP2, false);
        if (ComboTextP2.transform.parent.gameObject.activeSelf)
            comboP2++;
        else
        {
            ComboTextP2.transform.parent.gameObject.SetActive(true);
            comboP2 = 1;
        }

        float i_scale = 1;
        if (comboP2 > 10)
        {
            i_scale = 2.5f;
        }
        else if (comboP2 > 6)
        {
            i_scale = 2;
        }
        else if (comboP2 > 4)
        {
            i_scale = 1.5f;
        }
        else
        {
            // Cast happens before the division, so this is float math: 1 gives 1, 2 gives about
            // 1.17, 3 gives about 1.33, 4 gives 1.5. Then 5 to 6 give 1.5, 7 to 10 give 2, and 11
            // and up give 2.5.
            i_scale = 1 + (float)(comboP2 - 1) / 3 * 0.5f;
        }

        ComboTextP2.text = string.Format("{0}", comboP2);
        // Starts at 80% of the target so the OutBack scale tween overshoots into a pop.
        ComboTextP2.transform.localScale = Vector3.one * i_scale * 0.8f;

        ComboTextP2.transform.DOScale(i_scale, 0.3f).SetEase(Ease.OutBack);
        // The chain is a 0.1 s fade-in, then HideP2 fades out after timeDelayShowHpSp, then
        // ResetComboP2. A new hit inside that window restarts the chain.
        ComboTextP2.DOFade(1, 0.1f).OnComplete(HideP2);
    }

    /// <summary>
    /// Mirror of OnP1GetHit: a hit on P2 feeds P1's combo display.
    /// </summary>
    public void OnP2GetHit()
    {
        DOTween.Kill(ComboTextP1.transform, false);
        DOTween.Kill(ComboTextP1, false);
        if (ComboTextP1.transform.parent.gameObject.activeSelf)
            comboP1++;
        else
        {
            ComboTextP1.transform.parent.gameObject.SetActive(true);
            comboP1 = 1;
        }

        float i_scale = 1;
        if (comboP1 > 10)
        {
            i_scale = 2.5f;
        }
        else if (comboP1 > 6)
        {
            i_scale = 2;
        }
        else if (comboP1 > 4)
        {
            i_scale = 1.5f;
        }
        else
        {
            i_scale = 1 + (float)(comboP1-1) / 3 * 0.5f;
        }

        ComboTextP1.text = string.Format("{0}", comboP1);
        ComboTextP1.transform.localScale = Vector3.one * i_scale * 0.8f;

        ComboTextP1.transform.DOScale(i_scale, 0.3f).SetEase(Ease.OutBack);
        ComboTextP1.DOFade(1, 0.1f).OnComplete(HideP1);
    }

    void HideP1()
    {
        ComboTextP1.DOFade(0, 0.1f).SetDelay(timeDelayShowHpSp).OnComplete(ResetComboP1);
    }

    void HideP2()
    {
        ComboTextP2.DOFade(0, 0.1f).SetDelay(timeDelayShowHpSp).OnComplete(ResetComboP2);
    }

    /// <summary>
    /// Deactivating the parent is what makes the next hit restart the count at 1.
    /// </summary>
    void ResetComboP1()
    {
        comboP1 = 0;
        ComboTextP1.transform.parent.gameObject.SetActive(false);
    }

    void ResetComboP2()
    {
        comboP2 = 0;
        ComboTextP2.transform.parent.gameObject.SetActive(false);
    }

    public void ExcuteReadyFX()
    {
        StartCoroutine(ReadyFX());
    }

    IEnumerator ReadyFX()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.READY);
        // ReadyFX never resets scale, so it relies on the image being at scale 0 beforehand, as
        // the tween back to 0 below leaves it for the next intro.
        readyImg.gameObject.SetActive(true);
        readyImg.DOScale(1, 0.2f);
        yield return new WaitForSeconds(1);
        readyImg.DOScale(0, 0.2f);
        yield return new WaitForSeconds(0.5f);
        readyImg.gameObject.SetActive(false);
    }

    public void ExcuteFightFX()
    {
        StartCoroutine(FightFX());
    }

    IEnumerator FightFX()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.FIGHT);
        fightImg.gameObject.SetActive(true);
        // Unlike ReadyFX, this resets its own scale, and it hides the image after 1 s without
        // shrinking it.
        fightImg.transform.localScale = Vector3.zero;
        fightImg.DOScale(1, 0.2f);
        yield return new WaitForSeconds(1);
        fightImg.gameObject.SetActive(false);
    }

    public void ExcuteWinFX()
    {
        StartCoroutine(WinFX());
    }

    IEnumerator WinFX()
    {
        // KO is shown for a second before the sound and scale-up. The win image stays on until
        // HideAll.
        koImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.KO);
        koImg.DOScale(1, 0.2f);
        yield return new WaitForSeconds(2);
        koImg.gameObject.SetActive(false);
        winImg.gameObject.SetActive(true);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.YOU_WIN);
    }

    public void ExcuteLoseFX()
    {
        StartCoroutine(LoseFX());
    }

    IEnumerator LoseFX()
    {
        koImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.KO);
        koImg.DOScale(1, 0.2f);
        yield return new WaitForSeconds(2);
        koImg.gameObject.SetActive(false);
        loseImg.gameObject.SetActive(true);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.YOU_LOSE);
    }

    /// <summary>
    /// Clears only the KO and result banners; ready and fight images hide themselves.
    /// </summary>
    public void HideAll()
    {
        koImg.gameObject.SetActive(false);
        loseImg.gameObject.SetActive(false);
        winImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// A player win runs the P2-loses sequence, and a loss runs the P1-loses one. The menu button
    /// is hidden so the 6 s camera sequence can't be interrupted from it.
    /// </summary>
    public void ActEndFight(bool isPlayerWin)
    {
        startShowDeadOne = false;
        menuBtn.SetActive(false);

        if (isPlayerWin)
            StartCoroutine(CRP2LoseStart());
        else
            StartCoroutine(CRP1LoseStart());
    }

    IEnumerator CRP2LoseStart()
    {
        SingletonMono<CameraFxHandle>.I.ShowP2();
        yield return new WaitForSeconds(3);
        SingletonMono<CameraFxHandle>.I.ShowP1();
        yield return new WaitForSeconds(3);
        if (SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT)
        {
            // Reports GameManager.isWin, not the isPlayerWin argument. It reports before
            // ClearToTournament and the scene change.
            Singleton<TournamentManager>.I.PlayerEndGame(SingletonMono<GameManager>.I.isWin);
            SingletonMono<GameManager>.I.ClearToTournament();
            SingletonMono<InGameManager>.I.ChangeScene();
        }
        else
        ViewManager.SwitchView(ViewIndex.RewardView);
    }

    IEnumerator CRP1LoseStart()
    {
        SingletonMono<CameraFxHandle>.I.ShowP1();
        yield return new WaitForSeconds(3);
        SingletonMono<CameraFxHandle>.I.ShowP2();
        yield return new WaitForSeconds(3);
        if (SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT)
        {
            // In a tournament, a loss goes to the tournament reward view instead of the regular
            // one.
            ViewManager.SwitchView(ViewIndex.TournamentRewardView);
        }
        else
        ViewManager.SwitchView(ViewIndex.RewardView);
    }

    public void ActShowNewEnemy()
    {
        startShowDeadOne = false;

        StartCoroutine(CRActShowNewEnemy());
    }

    /// <summary>
    /// Shared by HideP1 and HideP2 as the time a combo number stays visible before fading.
    /// </summary>
    static float timeDelayShowHpSp = 1.5f;
    IEnumerator CRActShowNewEnemy()
    {
        SingletonMono<CameraFxHandle>.I.ShowP2();
        // Waits frame by frame until startShowDeadOne turns true. ActShowNewEnemy cleared it
        // first, so an old true value can't skip the wait.
        while (!startShowDeadOne)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);
        SingletonMono<InGameManager>.I.CreateNewNpcEnemy();
    }


}
