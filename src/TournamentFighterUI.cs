using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the tournament bracket: the fighter's avatar and name, grayed once the fighter is
/// out.
/// </summary>
public class TournamentFighterUI : MonoBehaviour
{
    public Image IMG_AVATAR;
    public Text LBL_NAME;

    /// <summary>
    /// Null or empty marks a slot not decided yet: it shows the question sprite and no name.
    /// </summary>
    public void SetFighter(string fighterName)
    {
        IMG_AVATAR.material = null;
        ConfigFighterRecord record = string.IsNullOrEmpty(fighterName) ? null
            : ConfigDataManager.configFighter.records.Find((ConfigFighterRecord x) => x.name == fighterName);
        if (record == null)
        {
            IMG_AVATAR.sprite = SingletonMono<GlobalGUI>.I.QuestionSprite;
            LBL_NAME.text = string.Empty;
        }
        else
        {
            IMG_AVATAR.sprite = Resources.Load<Sprite>(string.Format("UI/MenuAvatar/{0}", record.image));
            LBL_NAME.text = record.display_name;
        }
    }

    public void SetLose()
    {
        IMG_AVATAR.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    }
}
