/*
 * Drives a HUD panel with an avatar image, Ki percent text, and an HP bar that has a delayed bar
 * behind it. SetHp restarts a 0.8-second timer. Once Update runs the timer out, the delayed bar
 * shrinks toward the current HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hub : MonoBehaviour
{
    public Image IMG_AVATAR;
    public Image IMG_HP;
    public Image IMG_DELAYHP;
    public Text TXT_KI;

    private const float FUNNY_HP_SECOND = 0.8f;
    private float funnyHP = 0f;

    public void SetKi(float ki_)
    {
        TXT_KI.text = string.Format("{0}%", (int)ki_);
    }

    public void SetMaxHp(float maxHp)
    {

    }

    public void SetHp(float hp_)
    {
        // If HP had risen above the delayed bar, or the previous drain had finished, the delayed
        // bar snaps to the old HP and trails from there.
        if (IMG_HP.fillAmount > IMG_DELAYHP.fillAmount || funnyHP < 0)
        {
            IMG_DELAYHP.fillAmount = IMG_HP.fillAmount;
        }
        funnyHP = FUNNY_HP_SECOND;
        IMG_HP.fillAmount = hp_;
    }


    public void SetAvatar(string image)
    {
        IMG_AVATAR.sprite = Resources.Load<Sprite>(string.Format("UI/MenuAvatar/{0}", image));
    }

    public void SetAvatar(Sprite spr)
    {
        IMG_AVATAR.sprite = spr;
    }

    private void Update()
    {
        funnyHP -= Time.deltaTime;
        if (funnyHP < 0)
        {
            // Drops 0.001 per frame and stops at the current HP. For example, going from 0.9 to
            // 0.6 takes 300 frames.
            IMG_DELAYHP.fillAmount = Mathf.Max(IMG_HP.fillAmount, IMG_DELAYHP.fillAmount - 0.001f);
        }
    }
}
