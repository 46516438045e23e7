/*
 * Runs the arcade fighter-select screen, where the player picks a fighter and a stage and then
 * starts a match. Setup sets the zeni label, builds the fighter items once, and wires each item's
 * button. WalkedIn then draws a random map and restores the last chosen fighter. The items list
 * has one entry per fighter record, so an item index, chooseFighter and saveData.lastHeroChoose
 * all name the same record. Unlocked fighters become selectable; locked ones open an unlock prompt
 * that leads to a pack dialog or the shop. OnFight passes the chosen fighter to GameManager and
 * branches on the game mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ArcadeView : View
{
    public Text LBL_ZENIE;
    public Transform fighterListContent;
    public GameObject characterItem;
    /// <summary>
    /// One item per fighter record, in record order; null until the first Setup calls Initialize.
    /// </summary>
    List<CharacterItem> items;
    /// <summary>
    /// Index into configFighter.records and items; starts at 0 until SetChooseFighter sets it.
    /// </summary>
    int chooseFighter;
    /// <summary>
    /// Index into configBattleMap.records, kept in step with GameManager.map.
    /// </summary>
    int chooseStage;
    public SkeletonGraphic charImage;
    public Text stageName;

    public override void Setup(ViewParams viewParams)
    {
        LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();

		// Items are built only on the first Setup; later calls just rewire them.
		if (items == null)
        {
            Initialize();
        }

        InternalUpdateView();
    }

    public override void Refresh()
    {
        InternalUpdateView();
        base.Refresh();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
        // RandomMap sets GameManager.map, which is read back as the starting stage.
        SingletonMono<GameManager>.I.RandomMap();
        chooseStage = SingletonMono<GameManager>.I.map;
        if (stageName != null)
        {
            stageName.text = ConfigDataManager.configBattleMap.records[chooseStage].name;
        }
        // SetChooseFighter indexes items, so this relies on Setup having built them first.
        SetChooseFighter(SingletonMono<DataManager>.I.saveData.lastHeroChoose);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
    }
    void Initialize()
    {
        items = new List<CharacterItem>();
        List<ConfigFighterRecord> fighters = ConfigDataManager.configFighter.records;
        int count = fighters.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(characterItem);
            go.transform.SetParent(fighterListContent);
            go.transform.localScale = Vector3.one;
            // Records priced as COMMING_SOON get a hidden item, so items stay indexed like the records.
            go.SetActive(ConfigDataManager.configFighter.records[i].price_type != CurrencyType.COMMING_SOON);
            
            items.Add(go.GetComponent<CharacterItem>());
        }
    }

    void InternalUpdateView()
    {
        List<ConfigFighterRecord> fighters = ConfigDataManager.configFighter.records;
        int count = fighters.Count;
        // Loops over items rather than records, so the two counts can differ.
        for (int i = 0; i < items.Count; i++)
        {
            // A per-iteration copy, because every lambda that captured the loop variable i would
            // see its final value.
            int fighterIndex = i;
            CharacterItem item = items[i];
            // Clearing first keeps repeated refreshes from stacking extra click handlers on the
            // same button.
            item.BTN_CHOOSE.onClick.RemoveAllListeners();
            item.SetChoosed(i == chooseFighter);
            // True only when records has fewer entries than when Initialize ran; such items are
            // blacked out, greyed and disabled.
            if (ConfigDataManager.configFighter.records.Count <= i)
            {
                item.IMG_AVATAR.color = Color.black;
                item.IMG_BG.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
                item.BTN_CHOOSE.interactable = false;
            }
            else if (SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name))
            {
                item.ShowData(ConfigDataManager.configFighter.records[i].image, true);
                item.BTN_CHOOSE.onClick.AddListener(() =>
                {
                    SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                    SetChooseFighter(fighterIndex);
                });
            }
            else
            {
                item.ShowData(ConfigDataManager.configFighter.records[i].image, false);
                item.BTN_CHOOSE.onClick.AddListener(() =>
                {
                    SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                    MessageWithOptionDialogParams param = new MessageWithOptionDialogParams();
                    param.option = "UNLOCK NOW";
                    // The packs are checked in order and the first pack listing the fighter's name
                    // decides the dialog. If no pack lists it, the game switches to the shop view
                    // behind the loading screen.
                    param.OnOptionButton = () =>
                    {
                        if (Array.Exists(ShopManager.Pack1_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                        {
                            DialogManager.Show(DialogIndex.BuyFighterPack1Dialog);
                        }
                        else
                        {
                            if (Array.Exists(ShopManager.Pack2_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                            {
                                DialogManager.Show(DialogIndex.BuyFighterPack2Dialog);
                            }
                            else
                            {
                                if (Array.Exists(ShopManager.Pack3_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                                {
                                    DialogManager.Show(DialogIndex.BuyFighterPack3Dialog);
                                }
                                else
                                {
                                    if (Array.Exists(ShopManager.Pack4_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                                    {
                                        DialogManager.Show(DialogIndex.BuyFighterPack4Dialog);
                                    }
                                    else
                                    {
                                        if (Array.Exists(ShopManager.Pack5_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                                        {
                                            DialogManager.Show(DialogIndex.BuyFighterPack5Dialog);
                                        }
                                        else if(Array.Exists(ShopManager.PackNoel_Fighters, x => x == ConfigDataManager.configFighter.records[fighterIndex].name))
                                        {
                                            DialogManager.Show(DialogIndex.NoelPackDialog);
                                        }
                                        else
                                        {
                                            SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
                                            {
                                                ViewManager.SwitchView(ViewIndex.ShopView);
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    };
                    param.msg = "This warrior hasn't unlocked!!";
                    DialogManager.Show(DialogIndex.MessageWithOptionDialog, param);
                });

            }
        }
    }

    void SetChooseFighter(int id)
    {
        ConfigFighterRecord fighter = ConfigDataManager.configFighter.records[id];
        // Resetting slots to the setup pose after the skin change makes the new skin's attachments
        // show.
        charImage.Skeleton.SetSkin(fighter.skin_name);
        charImage.Skeleton.SetSlotsToSetupPose();
        // Clearing the old highlight before setting the new one leaves exactly one item marked,
        // and still works when id equals chooseFighter.
        items[chooseFighter].SetChoosed(false);
        items[id].SetChoosed(true);
        chooseFighter = id;
        // Stored in saveData so that WalkedIn can restore this fighter next time; OnFight reads it
        // in tournament mode.
        SingletonMono<DataManager>.I.saveData.lastHeroChoose = id;
    }

    public void OnChangeStage()
    {
        chooseStage++;
        // The stage wraps around. With 3 maps, index 2 goes back to 0. chooseStage starts at the
        // random map WalkedIn drew, so the first press selects the one after it.
        if (chooseStage >= ConfigDataManager.configBattleMap.records.Count)
        {
            chooseStage = 0;
        }
        // GameManager.map is what the match uses, so it has to follow each change.
        SingletonMono<GameManager>.I.map = chooseStage;
        ConfigBattleMapRecord battle = ConfigDataManager.configBattleMap.records[chooseStage];
        if (stageName != null)
        {
            stageName.text = battle.name;
        }
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
    }

    public void OnFight()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // The chosen index is handed to GameManager before any mode-specific path runs.
        SingletonMono<GameManager>.I.player = chooseFighter;
        if (SingletonMono<GameManager>.I.gameMode == GameMode.TRANING)
        {
            SingletonMono<GameManager>.I.OnPlay();
        }
        else
        {
            if (SingletonMono<GameManager>.I.gameMode == GameMode.TOURNAMENT)
            {
                // The name comes from lastHeroChoose, which SetChooseFighter keeps equal to
                // chooseFighter.
                string player = ConfigDataManager.configFighter.records[SingletonMono<DataManager>.I.saveData.lastHeroChoose].name;
                Singleton<TournamentManager>.I.JoinTournament(player);
                SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() =>
                {
                    ViewManager.SwitchView(ViewIndex.TournamentMainView);
                });
            }
            else
            {
                // In any other mode a booster dialog is shown instead of starting the match, and
                // its variant depends on whether the booster pack was bought.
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
 
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(()=> 
        {
            ViewManager.SwitchView(ViewIndex.SelectModeView);
        });
        
    }

    public override bool PreWalkIn()
    {
        // Shows the arcade 2D UI before the view walks in; the base call returns true.
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public override void WalkedOut()
    {
        // Stops the arcade music that WalkedIn started.
        SingletonMono<AudioManager>.I.StopMusic();
    }
}
