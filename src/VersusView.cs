/*
 * Runs a two-step fighter pick. The player's fighter is chosen first, then the opponent's, and
 * they are stored in GameManager.player and GameManager.npc. Setup builds one list item per
 * fighter record the first time it runs, and it rebinds the click handlers on every call. WalkedIn
 * draws a random map and preselects both fighters. isP1Choose decides which slot each pick fills.
 * OnP1ChooseDone moves to the opponent step and locks the player's item, and OnBack either undoes
 * that step or leaves the view. OnP2ChooseDone ends the flow.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;

public class VersusView : View
{
    public Text LBL_ZENIE;
    public Transform fighterListContent;
    public GameObject characterItem;
    List<CharacterItem> characterItems;
    /// <summary>
    /// True while the player's own fighter is being picked, and false during the opponent step.
    /// </summary>
    bool isP1Choose = false;
    /// <summary>
    /// Index of the highlighted list item. OnFighterChoose clears it before highlighting the new
    /// pick.
    /// </summary>
    int lastSelectFighter = 0;
    int stageIndex = 0;
    public SkeletonGraphic P1Image;
    public SkeletonGraphic P2Image;
    public Text stageName;
    public GameObject P1DoneBtn;
    public GameObject P2DoneBtn;

    /// <summary>
    /// Writes the pick into the slot that isP1Choose selects and applies that record's skin to the
    /// matching preview. A pick for the player is also saved as lastHeroChoose. characterItems must
    /// already exist, so Setup has to run first.
    /// </summary>
    void OnFighterChoose(int fighterIndex)
    {
        var fData = ConfigDataManager.configFighter.records[fighterIndex];
        if (isP1Choose)
        {
            SingletonMono<GameManager>.I.player = fighterIndex;
            P1Image.Skeleton.SetSkin(fData.skin_name);
            P1Image.Skeleton.SetSlotsToSetupPose();
            SingletonMono<DataManager>.I.saveData.lastHeroChoose = fighterIndex;
        }
        else
        {
            SingletonMono<GameManager>.I.npc = fighterIndex;
            P2Image.Skeleton.SetSkin(fData.skin_name);
            P2Image.Skeleton.SetSlotsToSetupPose();
        }

        characterItems[lastSelectFighter].SetChoosed(false);
        characterItems[fighterIndex].SetChoosed(true);
        lastSelectFighter = fighterIndex;
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.VERUS);
        DoStart();
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
    }

    void DoStart()
    {
        // RandomMap sets the map; the label and stageIndex follow it, so OnChangeStage cycles on
        // from the drawn map.
        SingletonMono<GameManager>.I.RandomMap();
        stageIndex = SingletonMono<GameManager>.I.map;
        if (stageName != null)
        {
            stageName.text = ConfigDataManager.configBattleMap.records[stageIndex].name;
        }

        // The opponent is set first with isP1Choose false. Then the saved hero is applied to the
        // player, so the highlight ends on the player's item. For example, with lastHeroChoose 3
        // the npc is 0 and the player is 3. With lastHeroChoose 0 the npc is 1.
        isP1Choose = false;
        int p2Index;
        if (SingletonMono<DataManager>.I.saveData.lastHeroChoose == 0)
        {
            p2Index = 1;
        }
        else
        {
            p2Index = 0;
        }
        OnFighterChoose(p2Index);
        isP1Choose = true;
        OnFighterChoose(SingletonMono<DataManager>.I.saveData.lastHeroChoose);
        P1DoneBtn.SetActive(true);
        P2DoneBtn.SetActive(false);
    }

    /// <summary>
    /// Built once per view instance (Setup checks for null). COMMING_SOON records get a hidden item,
    /// so items stay indexed like the records.
    /// </summary>
    void CreateFighters()
    {
        characterItems = new List<CharacterItem>();
        var fighters = ConfigDataManager.configFighter.records;
        int len = fighters.Count;
        for (int i = 0; i < len; i++)
        {
            var fObj = Instantiate(characterItem);
            // SetParent keeps the world transform by default, so the scale is reset to one
            // afterwards.
            fObj.transform.SetParent(fighterListContent);
            fObj.transform.localScale = Vector3.one;
            fObj.SetActive(ConfigDataManager.configFighter.records[i].price_type != CurrencyType.COMMING_SOON);
            characterItems.Add(fObj.GetComponent<CharacterItem>());
        }
    }
    /// <summary>
    /// Can run many times, through Setup and Refresh, so each button's listeners are cleared before
    /// new ones are added. Otherwise the handlers would stack.
    /// </summary>
    void UpdateFighterList()
    {
        var fighters = ConfigDataManager.configFighter.records;
        int len = fighters.Count;

        for (int i = 0; i < characterItems.Count; i++)
        {
            // A per-iteration copy, so each click handler captures its own index rather than the
            // loop variable.
            int fighterIndex = i;
            var item = characterItems[i];
            item.BTN_CHOOSE.onClick.RemoveAllListeners();
            item.SetChoosed(i == lastSelectFighter);

            // Items beyond the current record count are blacked out and disabled.
            if (ConfigDataManager.configFighter.records.Count <= i)
            {
                item.IMG_AVATAR.color = Color.black;
                item.IMG_BG.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
                item.BTN_CHOOSE.interactable = false;
            }
            else
            {
                // An unlocked fighter is picked on click. A locked one opens a dialog whose option
                // button leads to unlocking it.
                if (SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name))
                {
                    item.ShowData(ConfigDataManager.configFighter.records[i].image, true);
                    item.BTN_CHOOSE.onClick.AddListener(() => {
                        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                        OnFighterChoose(fighterIndex);
                    });
                }
                else
                {
                    item.ShowData(ConfigDataManager.configFighter.records[i].image, false);
                    item.BTN_CHOOSE.onClick.AddListener(() => {
                        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                        var op = new MessageWithOptionDialogParams();
                        op.option = "UNLOCK NOW";
                        op.OnOptionButton = () =>
                        {
                            // The packs are checked in order (1, 2, 3, 4, Noel). The first pack
                            // that lists this fighter's name opens its purchase dialog. If none
                            // lists it, the view switches to the shop.
                            if (System.Array.Exists(ShopManager.Pack1_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                            {
                                DialogManager.Show(DialogIndex.BuyFighterPack1Dialog);
                            }
                            else if (System.Array.Exists(ShopManager.Pack2_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                            {
                                DialogManager.Show(DialogIndex.BuyFighterPack2Dialog);
                            }
                            else if (System.Array.Exists(ShopManager.Pack3_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                            {
                                DialogManager.Show(DialogIndex.BuyFighterPack3Dialog);
                            }
                            else if (System.Array.Exists(ShopManager.Pack4_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                            {
                                DialogManager.Show(DialogIndex.BuyFighterPack4Dialog);
                            }
                            else if (System.Array.Exists(ShopManager.PackNoel_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                            {
                                DialogManager.Show(DialogIndex.NoelPackDialog);
                            }
                            else
                            {
                                SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() => { ViewManager.SwitchView(ViewIndex.ShopView); });
                            }
                        };

                        op.msg = "This warrior hasn't unlocked!!";
                        DialogManager.Show(DialogIndex.MessageWithOptionDialog, op);
                    });
                }
            }
        }
    }

    public override void Refresh()
    {
        // The list is rebuilt before the base refresh, so unlock changes show up in the buttons.
        UpdateFighterList();
        base.Refresh();
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public override void Setup(ViewParams viewParams)
    {
        LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();
        // The items are created only once per view instance. Later calls only rebind them.
        if (characterItems == null)
        {
            CreateFighters();
        }
        UpdateFighterList();
    }
    /// <summary>
    /// During the player step this leaves for the mode-select view. During the opponent step it
    /// unlocks the player's item, returns to the player step and reselects the player, which moves
    /// the highlight back. The npc value is left as it is.
    /// </summary>
    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        if (isP1Choose)
        {
            SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
            {
                ViewManager.SwitchView(ViewIndex.SelectModeView);
            });
        }
        else
        {
            characterItems[SingletonMono<GameManager>.I.player].IMG_BG.material = null;
            characterItems[SingletonMono<GameManager>.I.player].BTN_CHOOSE.interactable = true;
            P1DoneBtn.SetActive(true);
            P2DoneBtn.SetActive(false);
            isP1Choose = true;
            OnFighterChoose(SingletonMono<GameManager>.I.player);
        }
    }

    public void OnP2ChooseDone()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // Training mode starts play at once. Other modes show a booster dialog, and the variant
        // depends on whether that pack was bought.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.TRANING)
        {
            SingletonMono<GameManager>.I.OnPlay();
        }
        else
        {
            if(Singleton<GameDataManager>.I.IsBoughtIAPPack("com.dragon.booster"))
            {
                DialogManager.Show(DialogIndex.BoosterDialogAfterBuyIAP);
            }
            else
            {
                DialogManager.Show(DialogIndex.BoosterDialog);
            }
        }
        
    }
    /// <summary>
    /// The player's item is grayed and disabled so it can't be picked as the opponent. Then a
    /// different default opponent is chosen: fighter 0 when the player is 1, otherwise fighter 1.
    /// </summary>
    public void OnP1ChooseDone()
    {
        P1DoneBtn.SetActive(false);
        P2DoneBtn.SetActive(true);
        isP1Choose = false;
        characterItems[SingletonMono<GameManager>.I.player].IMG_BG.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
        characterItems[SingletonMono<GameManager>.I.player].BTN_CHOOSE.interactable = false;
        OnFighterChoose(SingletonMono<GameManager>.I.player == 1 ? 0 : 1);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
    }

    public void OnChangeStage()
    {
        // Cycles through the maps with wraparound. With 4 maps, 3 becomes 0. The result is written
        // back to GameManager.map.
        stageIndex++;
        if (stageIndex >= ConfigDataManager.configBattleMap.records.Count) stageIndex = 0;
        SingletonMono<GameManager>.I.map = stageIndex;
        var stage = ConfigDataManager.configBattleMap.records[stageIndex];
        if (stageName != null)
        {
            stageName.text = stage.name;
        }

        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
    }

    public override void WalkedOut()
    {
        // The player's item is restored, since leaving during the opponent step would otherwise
        // keep it grayed and disabled.
        characterItems[SingletonMono<GameManager>.I.player].IMG_BG.material = null;
        characterItems[SingletonMono<GameManager>.I.player].BTN_CHOOSE.interactable = true;
        SingletonMono<AudioManager>.I.StopMusic();
    }
}
