/*
 * Drives the game-mode selection screen: the player picks a mode, cycles the difficulty and starts
 * play, and the screen shows the name, rules and reward for that mode and difficulty. Each handler
 * updates mGameMode or mDifficult and then calls SetMode, which redraws the labels and records the
 * difficulty for the current mode. Arcade and versus each remember their own difficulty for the
 * session, so switching between them restores each one's last choice. A tournament that is already
 * running fixes the difficulty to its own. Starting a tournament at a different difficulty first
 * asks whether to reset it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectModeView : View {

	/// <summary>
	/// Tint for the selected mode button; the other buttons are reset to white in SetMode.
	/// </summary>
	static Color MOD_SELECT = new Color(241 / 255f, 1, 0, 1);

	public Text LBL_ZENI;
	public Text LBL_MODE_NAME;
	public Text LBL_REWARD;
	public Text LBL_DIFFICULT;
	public Text LBL_RULE;
	public Button[] BTN_MODES;
	public Text LBL_REWARD_DIAMOND;
	public GameObject FIGHTER_REWARD;

	/// <summary>
	/// Difficulty currently shown and used when starting; SetMode copies it into the memory for
	/// arcade or versus.
	/// </summary>
	GameDifficult mDifficult;
	GameDifficult mVersusDiff;
	GameDifficult mArcadeDifficult;

	/// <summary>
	/// Kept on the instance, so a later Setup or Refresh still sees the last selected mode.
	/// </summary>
	GameMode mGameMode = GameMode.VERSUS;

	public override void Setup (ViewParams viewParams)
	{
		LBL_ZENI.text = DataManager.I.zeni.ToString ();

		// Both per-mode memories start from the saved difficulty, so any difference between arcade
		// and versus is lost on each Setup.
		mDifficult = DataManager.I.saveData.gameDifficult;
		mVersusDiff = mDifficult;
		mArcadeDifficult = mDifficult;


		// A running tournament's difficulty overrides the saved one, but only when tournament mode
		// is already selected.
		if (mGameMode == GameMode.TOURNAMENT && Singleton<TournamentManager>.I.IsOnTournament ()) {
			mDifficult = Singleton<TournamentManager>.I.CurrentDifficult;
		}


		SetMode ();
	}

	public override void Refresh ()
	{
		// Selecting tournament again reloads the running tournament's difficulty, which drops any
		// change the player made but did not start with.
		if (mGameMode == GameMode.TOURNAMENT) {
			OnSelectMode ((int)GameMode.TOURNAMENT);
		}
	}

	public void SetSelectedMode(int mode){
		AudioManager.I.PlaySound (MenuSoundIndex.CHOOSE);
		mGameMode = (GameMode)mode;

		// Tournament without an active tournament, survival and training keep whatever difficulty
		// was last shown.
		if (mGameMode == GameMode.TOURNAMENT && Singleton<TournamentManager>.I.IsOnTournament ()) {
			mDifficult = Singleton<TournamentManager>.I.CurrentDifficult;
		} else if (mGameMode == GameMode.ARCADE) {
			mDifficult = mArcadeDifficult;
		} else if (mGameMode == GameMode.VERSUS) {
			mDifficult = mVersusDiff;
		}

		SetMode ();
	}

	public override void WalkedIn ()
	{
		AudioManager.I.PlayMusic (MusicIndex.MAIN);
		GlobalGUI.I.loadUIView.EndLoadView (null);
	}

	public override void WalkedOut ()
	{
		AudioManager.I.StopMusic ();
	}

	/// <summary>
	/// Does the same as SetSelectedMode.
	/// </summary>
	public void OnSelectMode ( int mode ){

		AudioManager.I.PlaySound (MenuSoundIndex.CHOOSE);
		mGameMode = ( GameMode ) mode;

		if (mGameMode == GameMode.TOURNAMENT && Singleton<TournamentManager>.I.IsOnTournament()) {
			mDifficult = Singleton<TournamentManager>.I.CurrentDifficult;
		} else if (mGameMode == GameMode.ARCADE) {
			mDifficult = mArcadeDifficult;
		} else if (mGameMode == GameMode.VERSUS) {
			mDifficult = mVersusDiff;
		}

		SetMode ();
	}

	public void OnGo(){

		AudioManager.I.PlaySound (MenuSoundIndex.CLICK);

		// Mode and difficulty are written to GameManager before any screen change, so the next
		// view reads them from there.
		GameManager.I.gameMode = mGameMode;
		GameManager.I.gameDifficult = mDifficult;

		//CHANGE GAME STATE
		if (mGameMode == GameMode.ARCADE || mGameMode == GameMode.SURVIVAL ) {
			GlobalGUI.I.loadUIView.StartoadView (delegate {
				ViewManager.SwitchView (ViewIndex.ArcadeView);
			});
		} else if (mGameMode == GameMode.TOURNAMENT) {

			// A running tournament with a different difficulty asks first; "Yes" surrenders the
			// tournament and goes to fighter selection, and "No" refreshes this view.
			if( Singleton<TournamentManager>.I.IsOnTournament() 
				&& GameManager.I.gameDifficult != Singleton<TournamentManager>.I.CurrentDifficult ){
				
				//MSG If challange start with difficult changed = Reset Tournament
				DialogManager.Show (DialogIndex.MessageWithOptionDialog,
					new MessageWithOptionDialogParams () {
						option = "Yes",
						defaultOption = "No",
						isWatchAds = false,
						OnBackButton = delegate {

							ViewManager.RefreshView();

						},
						OnOptionButton = delegate {

							GlobalGUI.I.loadUIView.StartoadView (delegate {

								Singleton<TournamentManager>.I.Surrender();
								ViewManager.SwitchView (ViewIndex.TournamentChooseFighterView);

							});

						},
						msg = "You have change Tournament difficult!!. Do you want to reset Tournament!!",
					});

			} else {
				// With no difficulty conflict, a running tournament resumes at its main view and a
				// new one starts at fighter selection.
				GlobalGUI.I.loadUIView.StartoadView (delegate {
					if (Singleton<TournamentManager>.I.IsOnTournament ()) {
						ViewManager.SwitchView (ViewIndex.TournamentMainView);
					} else {
						ViewManager.SwitchView (ViewIndex.TournamentChooseFighterView);
					}
				});
			}

		} else {
			// Every mode not handled above, training included, goes to the versus view.
			GlobalGUI.I.loadUIView.StartoadView (delegate {
				ViewManager.SwitchView (ViewIndex.VersusView);
			});
		}

	}

	/// <summary>
	/// Cycles EASY, MEDIUM, HARD, HELL and back to EASY, and any other value also becomes EASY. The
	/// choice is saved at once, so the next Setup starts from it whatever mode was selected.
	/// </summary>
	public void OnDifficultChange(){

		AudioManager.I.PlaySound (MenuSoundIndex.CHOOSE);

		if (mDifficult == GameDifficult.EASY) {
			mDifficult = GameDifficult.MEDIUM;
		} else if (mDifficult == GameDifficult.MEDIUM) {
			mDifficult = GameDifficult.HARD;
		} else if (mDifficult == GameDifficult.HARD) {
			mDifficult = GameDifficult.HELL;
		} else {
			mDifficult = GameDifficult.EASY;
		}

		DataManager.I.saveData.gameDifficult = mDifficult;
		DataManager.I.SaveGameData ();

		SetMode ();
	}

	void SetMode(){



		// The config record id packs difficulty and mode: for example a difficulty value of 1 and
		// a mode value of 2 give 1 * 6 + 2 = 8, so each difficulty step moves the id by 6.
		int mode = (int)mGameMode;
		int dif = (int)mDifficult;

		//IF RULE IS DEFINE RULE WILL BE MODIFY BY DIFFICULT
		int id = dif * 6 + mode;
		ConfigGameModeRecord rec = ConfigDataManager.configGameMode.GetRecord (id);

		LBL_MODE_NAME.text = string.Format ("{0} MODE", rec.name );
		LBL_RULE.text = rec.rule;
		LBL_DIFFICULT.text = string.Format ("DIFFICULTY: {0}",mDifficult.ToString() );

		// Training hides the difficulty panel.
		LBL_DIFFICULT.transform.parent.gameObject.SetActive (mGameMode != GameMode.TRANING);

		// Survival shows an unknown amount instead of the record's reward.
		LBL_REWARD.transform.parent.gameObject.SetActive ( mGameMode != GameMode.TOURNAMENT && mGameMode != GameMode.TRANING );
		if (mGameMode == GameMode.SURVIVAL) {
			LBL_REWARD.text = "x???";
		} else {
			LBL_REWARD.text = string.Format ("x {0}", rec.reward);
		}

		bool isUnlockChara = DataManager.I.IsUnlockCharacter (TournamentMainView.sFighterRewardName);

		// Both special reward displays start hidden, and only the tournament branches below turn
		// one on.
		LBL_REWARD_DIAMOND.transform.parent.gameObject.SetActive (false);
		FIGHTER_REWARD.SetActive (false);

		// The fighter reward replaces the other rewards only in tournament at HELL while the
		// reward fighter is still locked.
		if (mGameMode == GameMode.TOURNAMENT && !isUnlockChara && mDifficult == GameDifficult.HELL) {

			LBL_REWARD_DIAMOND.transform.parent.gameObject.SetActive (false);
			FIGHTER_REWARD.SetActive (true);

		} else if (mGameMode == GameMode.TOURNAMENT) {
			// These comparisons rely on the enum order: above MEDIUM shows the diamond panel, and
			// MEDIUM or below re-enables the regular reward panel hidden earlier. Both panels get
			// the same diamond amount.
			LBL_REWARD_DIAMOND.transform.parent.gameObject.SetActive ( mDifficult > GameDifficult.MEDIUM);
			LBL_REWARD.transform.parent.gameObject.SetActive (mDifficult <= GameDifficult.MEDIUM);
			
            FIGHTER_REWARD.SetActive (false);
			LBL_REWARD_DIAMOND.text = "x " + Singleton<TournamentManager>.I.GetDiamondReward(mDifficult);
			LBL_REWARD.text =  "x " + Singleton<TournamentManager>.I.GetDiamondReward(mDifficult);

		}

		// Stores the difficulty for arcade or versus so SetSelectedMode and OnSelectMode can
		// restore it.
		if (mGameMode == GameMode.ARCADE) {
			mArcadeDifficult = mDifficult;
		} else if (mGameMode == GameMode.VERSUS) {
			mVersusDiff = mDifficult;
		}

		for (int i = 0; i < BTN_MODES.Length; i++) {
			BTN_MODES [i].image.color = Color.white;
		}
		// Indexes the buttons by the mode's int value, so BTN_MODES must be ordered like the
		// GameMode values.
		BTN_MODES [(int)mGameMode].image.color = MOD_SELECT;
	}

	public override bool PreWalkIn ()
	{
		// Shows the ARCADE 2D UI before the base walk-in runs.
		UI2DManager.I.ShowUI (UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn ();
	}

	public void OnBack(){

		AudioManager.I.PlaySound (MenuSoundIndex.BACK);
		GlobalGUI.I.loadUIView.StartoadView (delegate {
			ViewManager.BackEmptyWithView (ViewIndex.MenuView);
		});
	}

    /// <summary>
    /// Same difficulty cycle and save as OnDifficultChange.
    /// </summary>
    public void CycleDifficulty()
    {

        AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
        if (mDifficult == GameDifficult.EASY)
        {
            mDifficult = GameDifficult.MEDIUM;
        }
        else if (mDifficult == GameDifficult.MEDIUM)
        {
            mDifficult = GameDifficult.HARD;
        }
        else if (mDifficult == GameDifficult.HARD)
        {
            mDifficult = GameDifficult.HELL;
        }
        else
        {
            mDifficult = GameDifficult.EASY;
        }

        DataManager.I.saveData.gameDifficult = mDifficult;
        DataManager.I.SaveGameData();

        SetMode();
    }
    /// <summary>
    /// Same flow as OnGo, including the tournament reset prompt.
    /// </summary>
    public void StartSelectedMode()
    {

        AudioManager.I.PlaySound(MenuSoundIndex.CLICK);

        GameManager.I.gameMode = mGameMode;
        GameManager.I.gameDifficult = mDifficult;

        //CHANGE GAME STATE
        if (mGameMode == GameMode.ARCADE || mGameMode == GameMode.SURVIVAL)
        {
            GlobalGUI.I.loadUIView.StartoadView(delegate {
                ViewManager.SwitchView(ViewIndex.ArcadeView);
            });
        }
        else if (mGameMode == GameMode.TOURNAMENT)
        {

            if (Singleton<TournamentManager>.I.IsOnTournament()
                && GameManager.I.gameDifficult != Singleton<TournamentManager>.I.CurrentDifficult)
            {

                //MSG If challange start with difficult changed = Reset Tournament
                DialogManager.Show(DialogIndex.MessageWithOptionDialog,
                    new MessageWithOptionDialogParams()
                    {
                        option = "Yes",
                        defaultOption = "No",
                        isWatchAds = false,
                        OnBackButton = delegate {

                            ViewManager.RefreshView();

                        },
                        OnOptionButton = delegate {

                            GlobalGUI.I.loadUIView.StartoadView(delegate {

                                Singleton<TournamentManager>.I.Surrender();
                                ViewManager.SwitchView(ViewIndex.TournamentChooseFighterView);

                            });

                        },
                        msg = "You have change Tournament difficult!!. Do you want to reset Tournament!!",
                    });

            }
            else
            {
                GlobalGUI.I.loadUIView.StartoadView(delegate {
                    if (Singleton<TournamentManager>.I.IsOnTournament())
                    {
                        ViewManager.SwitchView(ViewIndex.TournamentMainView);
                    }
                    else
                    {
                        ViewManager.SwitchView(ViewIndex.TournamentChooseFighterView);
                    }
                });
            }

        }
        else
        {
            GlobalGUI.I.loadUIView.StartoadView(delegate {
                ViewManager.SwitchView(ViewIndex.VersusView);
            });
        }

    }
    /// <summary>
    /// Same as OnBack: returns to the menu view behind the loading screen.
    /// </summary>
    public void GoBack()
    {

        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        GlobalGUI.I.loadUIView.StartoadView(delegate {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView);
        });
    }
}
