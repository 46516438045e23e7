/*
 * Plays a repeating flash on a child Image named "UIFlashFX" and pulses this object's scale in
 * step with it. OnEnable finds that child, caches its anchored position and starts DoFX, which
 * waits a random 0 to 1 seconds and then loops forever. Each pass restarts the fade, the slide and
 * the scale tween, then waits Interval seconds. If no such child exists, nothing runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class UIFlashFX : MonoBehaviour
{
    public float Duration;
    public float Interval;
    Image flashFX = null;
    Vector2 cachedPosition;

    void OnEnable()
    {
        // The lookup happens only while flashFX is unset, so later enables reuse the cached Image
        // and start position.
        if (flashFX == null)
        {
            var tf = transform.Find("UIFlashFX");
            if (tf != null)
            {
                flashFX = tf.GetComponent<Image>();
                cachedPosition = (tf as RectTransform).anchoredPosition;
            }
        }
        if (flashFX != null)
        {
            StartCoroutine(DoFX());
        }
    }

    IEnumerator DoFX()
    {
        yield return new WaitForSeconds(Random.Range(0, 1f));
        while (true)
        {
            // Pending tweens are killed before the values are reset, so a pass never runs against
            // tweens left over from the previous one.
            flashFX.DOKill();
            flashFX.color = new Color(1, 1, 1, 0);
            flashFX.DOFade(0.8f, Duration / 2).SetLoops(2, LoopType.Yoyo);
            flashFX.rectTransform.DOKill();
            flashFX.rectTransform.anchoredPosition = cachedPosition;
            // The image slides to the mirror of its start point over the full Duration, for
            // example from (-50, 0) to (50, 0).
            flashFX.rectTransform.DOAnchorPos(-cachedPosition, Duration);
            transform.DOKill();
            transform.DOScale(1.1f, Duration / 2).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo);

            yield return new WaitForSeconds(Interval);
        }
    }
}
