/*
 * Shows the newly unlocked fighter's intro image, looked up from the fighter config by
 * GameManager's npc index; OK returns to ArcadeView.
 */
using UnityEngine;
using UnityEngine.UI;
public class UnlockFighterView : View
{
    public Image newFighterImage;

    public override void Setup(ViewParams viewParams)
    {
        base.Setup(viewParams);
        var currentGameNPC = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        // Loads the sprite from Resources under UI/Intro/ using the record's image name; if no
        // sprite has that name, Resources.Load returns null.
        newFighterImage.sprite = Resources.Load<Sprite>(string.Format("UI/Intro/{0}", currentGameNPC.image));
    }

    public void OnOK()
    {
        ViewManager.SwitchView(ViewIndex.ArcadeView);
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }
}
