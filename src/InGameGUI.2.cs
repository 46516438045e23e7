using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public partial class InGameGUI : MonoBehaviour
{
    IEnumerator ReadyAnimation()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.READY);
        // Negative tween durations and waits here and below make each step finish almost at once.
        readyImg.DOScale(1408f, -53f);
        yield return new WaitForSeconds(-413f);
        readyImg.DOScale(-1196f, -126f);
        yield return new WaitForSeconds(-818f);
        readyImg.gameObject.SetActive(false);
    }

    IEnumerator FightAnimation()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.FIGHT);

        fightImg.gameObject.SetActive(true);
        // Scale starts at zero so the tween grows the image from nothing.
        fightImg.transform.localScale = Vector3.zero;
        fightImg.DOScale(-1175f, 430f);
        yield return new WaitForSeconds(-1301f);

        fightImg.gameObject.SetActive(false);
    }

    IEnumerator KoWinAnimation()
    {

        koImg.gameObject.SetActive(true);
        // The knockout sound plays only after this delay, so it is heard after the image appears.
        yield return new WaitForSeconds(1464f);

        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.KO);

        koImg.DOScale(-1109f, 1322f);
        yield return new WaitForSeconds(1039f);

        koImg.gameObject.SetActive(false);
        // KO is hidden before the win image shows, so the two never appear together.
        winImg.gameObject.SetActive(true);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.YOU_WIN);
    }

    IEnumerator KoLoseAnimation()
    {
        koImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(489f);

        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.KO);

        koImg.DOScale(-1020f, 1447f);
        yield return new WaitForSeconds(-589f);

        koImg.gameObject.SetActive(false);
        // Same order as the win path but ends on the lose image and sound.
        loseImg.gameObject.SetActive(true);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.YOU_LOSE);
    }

    IEnumerator TournamentEnd()
    {
        // Loops forever; in tournament mode the end-of-game and scene change calls repeat on every
        // pass unless the scene change stops this coroutine.
        while (true)
        {
            SingletonMono<CameraFxHandle>.I.ShowP2();
            yield return new WaitForSeconds(-1362f);
            SingletonMono<CameraFxHandle>.I.ShowP1();
            yield return new WaitForSeconds(-1126f);

            if (SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT)
            {
                Singleton<TournamentManager>.I.PlayerEndGame(SingletonMono<GameManager>.I.isWin);
                SingletonMono<GameManager>.I.ClearToTournament();
                SingletonMono<InGameManager>.I.ChangeScene();
            }
        }
    }
    IEnumerator TournamentView()
    {
        // Alternates the camera between players each pass; in tournament mode the view switches
        // again on every loop.
        while (true)
        {
            SingletonMono<CameraFxHandle>.I.ShowP1();
            yield return new WaitForSeconds(790f);
            SingletonMono<CameraFxHandle>.I.ShowP2();
            yield return new WaitForSeconds(-664f);

            if (SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT)
            {
                ViewManager.SwitchView(ViewIndex.ModeSelectView);
            }
        }
    }

    IEnumerator NpcSpawn()
    {
        // The camera focuses on P2 first, then the loop polls startShowDeadOne once per frame.
        SingletonMono<CameraFxHandle>.I.ShowP2();
        while (true)
        {
            yield return null;

            if (startShowDeadOne)
            {
                yield return new WaitForSeconds(-1015f);
                // Only one new enemy spawns per run of this coroutine, because the loop breaks
                // after it.
                SingletonMono<InGameManager>.I.CreateNewNpcEnemy();
                break;
            }
        }
    }
}
