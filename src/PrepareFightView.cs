/*
 * Pre-battle screen that shows both fighters, plays a short slide-in intro and then hands off to
 * battle loading. Setup applies skins from the fighter config, indexed by the game manager's
 * player and npc. WalkedIn starts the prepare music and the intro coroutine, and WalkedOut stops
 * that music. The battle-entered callback switches to the empty view.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PrepareFightView : View
{
	public SkeletonGraphic p1Image;
	public SkeletonGraphic p2Image;

	public override void Setup(ViewParams viewParams)
	{
		base.Setup(viewParams);
		ConfigFighterRecord playerRecord = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
		// Resetting slots to the setup pose after SetSkin makes the new skin's attachments show
		// immediately.
		this.p1Image.Skeleton.SetSkin(playerRecord.skin_name);
		this.p1Image.Skeleton.SetSlotsToSetupPose();
		ConfigFighterRecord npcRecord = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
		this.p2Image.Skeleton.SetSkin(npcRecord.skin_name);
		this.p2Image.Skeleton.SetSlotsToSetupPose();
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public override void WalkedIn()
	{
		base.WalkedIn();
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.PREPARE);
		base.StartCoroutine(this.PlayIntro());
	}

	private IEnumerator PlayIntro()
	{
		// Timeline: p1 slides to x 250 over 1 s; at 0.5 s p2 starts toward -250 and ends at 1.5 s;
		// the battle starts 3.5 s in.
		this.p1Image.GetComponent<RectTransform>().DOAnchorPosX(250f, 1f, false).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(0.5f);
		this.p2Image.GetComponent<RectTransform>().DOAnchorPosX(-250f, 1f, false).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(3f);
		this.StartBattle();
	}

	private void StartBattle()
	{
		SingletonMono<GlobalGUI>.I.loadBattle.EnterBattle(PrepareFightView.OnBattleEntered);
	}

	private static void OnBattleEntered()
	{
		ViewManager.SwitchView(ViewIndex.EmptyView);
	}
}
