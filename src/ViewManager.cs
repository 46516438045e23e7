/*
 * Singleton that moves between pooled UI views, each picked by a ViewIndex. A switch records the
 * outgoing view on a static back-stack, or pops the top entry when that entry is the target. It
 * then plays the current view's walk-out, despawns it, spawns the requested prefab offscreen,
 * calls Setup with the stored params, plays its walk-in and finally runs the stored callback.
 * SwitchView depends on the name table and pool that InitializeViews builds, so switching only
 * works once InitializeViews has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class ViewManager : SingletonMono<ViewManager>
{
	private void RefreshCurrentView()
	{
		if (this.curView != null)
		{
			this.curView.Refresh();
		}
	}

	private void Start()
	{
		base.StartCoroutine(this.InitializeViews());
	}

	private IEnumerator InitializeViews()
	{
		// Deferred to the end of the first frame, so the table and pool below exist only after
		// that point.
		yield return new WaitForEndOfFrame();
		this.viewInstanceDictionary = new Dictionary<ViewIndex, string>();
		// Replaces the static stack, dropping any entries recorded earlier.
		ViewManager.stackView = new List<ViewIndex>();
		this.viewInstanceDictionary[ViewIndex.EmptyView] = "EmptyView";
		this.viewInstanceDictionary[ViewIndex.MenuView] = "MenuView";
		this.viewInstanceDictionary[ViewIndex.ArcadeView] = "ArcadeView";
		this.viewInstanceDictionary[ViewIndex.VersusView] = "VersusView";
		this.viewInstanceDictionary[ViewIndex.PrepareFightView] = "PrepareFightView";
		this.viewInstanceDictionary[ViewIndex.SettingView] = "SettingView";
		this.viewInstanceDictionary[ViewIndex.CreditView] = "CreditView";
		this.viewInstanceDictionary[ViewIndex.PauseView] = "PauseView";
		this.viewInstanceDictionary[ViewIndex.HelpView] = "HelpView";
		this.viewInstanceDictionary[ViewIndex.SelectModeView] = "SelectModeView";
		this.viewInstanceDictionary[ViewIndex.ShopView] = "ShopView";
		this.viewInstanceDictionary[ViewIndex.RewardView] = "RewardView";
		this.viewInstanceDictionary[ViewIndex.IAPShopView] = "IAPShopView";
		this.viewInstanceDictionary[ViewIndex.TutorialView] = "TutorialView";
		this.viewInstanceDictionary[ViewIndex.CasinoView] = "CasinoView";
		this.viewInstanceDictionary[ViewIndex.TournamentChooseFighterView] = "TournamentChooseFighterView";
		this.viewInstanceDictionary[ViewIndex.TournamentMainView] = "TournamentMainView";
		this.viewInstanceDictionary[ViewIndex.TournamentRewardView] = "TournamentRewardView";
		this.spawnPool = PoolManager.Pools["ViewManager"];
		// Shows the starting view set in the inspector; with no current view yet, this spawns it
		// directly without a walk-out.
		ViewManager.SwitchView(this.currentViewIndex);
		yield break;
	}

	public static void SwitchPrevious(ViewParams viewParams = null, Action switchAction = null)
	{
		// Targets the top of the stack, so SwitchViewInternal finds the target equal to the top
		// entry and pops it instead of pushing.
		int index = ViewManager.stackView.Count - 1;
		ViewManager.SwitchView(ViewManager.stackView[index], viewParams, switchAction);
	}

	public static void BackEmptyWithView(ViewIndex viewID, ViewParams viewParams = null, Action switchAction = null)
	{
		// After clearing, the switch pushes the outgoing view as the only entry.
		ViewManager.stackView.Clear();
		ViewManager.SwitchView(viewID, viewParams, switchAction);
	}

	public static void SwitchView(Action switchAction)
	{
		ViewManager.SwitchView(ViewIndex.EmptyView, null, switchAction);
	}

	public static void SwitchView(ViewIndex viewID)
	{
		SingletonMono<ViewManager>.I.SwitchViewInternal(viewID, null, null);
	}

	public static void SwitchView(ViewIndex viewID, ViewParams viewParams, Action switchAction = null)
	{
		SingletonMono<ViewManager>.I.SwitchViewInternal(viewID, viewParams, switchAction);
	}

	public static void SwitchView(ViewIndex viewID, Action switchAction)
	{
		SingletonMono<ViewManager>.I.SwitchViewInternal(viewID, null, switchAction);
	}

	private void SwitchViewInternal(ViewIndex viewIndex, ViewParams viewParams, Action switchAction)
	{
		// Stops both by name, as they were started by name, so a new switch cancels a transition
		// already in progress.
		base.StopCoroutine("ExecuteWalkIn");
		base.StopCoroutine("ExecuteWalkOut");
		this.currentViewIndex = viewIndex;
		this.viewParams = viewParams;
		this.switchAction = switchAction;
		// Example: with stack [Menu, Shop] and Arcade showing, switching to Shop pops and leaves
		// [Menu]; switching to Setting pushes and gives [Menu, Shop, Arcade].
		if (ViewManager.stackView.Count > 0)
		{
			int index = ViewManager.stackView.Count - 1;
			if (ViewManager.stackView[index] == this.currentViewIndex)
			{
				ViewManager.stackView.RemoveAt(index);
			}
			else if (this.curView != null)
			{
				ViewManager.stackView.Add(this.curView.viewID);
			}
		}
		else if (this.curView != null)
		{
			ViewManager.stackView.Add(this.curView.viewID);
		}
		// With no current view, for instance on the first switch, the new view spawns immediately.
		if (this.curView == null)
		{
			this.SpawnCurrentView();
		}
		else
		{
			base.StartCoroutine("ExecuteWalkOut");
		}
	}

	private IEnumerator ExecuteWalkIn()
	{
		this.curView = this.nextView;
		// The id is set here so that later switches push the correct index.
		this.curView.viewID = this.currentViewIndex;
		this.nextView = null;
		// If this returns false, the view stays offscreen and the callback is not run.
		if (!this.curView.PreWalkIn())
		{
			yield break;
		}
		this.PlaceOnscreen(this.curView);
		// WalkIn returns the duration, in seconds, to wait before WalkedIn.
		yield return new WaitForSeconds(this.curView.WalkIn());
		this.curView.WalkedIn();
		if (this.switchAction != null)
		{
			this.switchAction();
		}
		yield break;
	}

	private void SpawnCurrentView()
	{
		if (this.nextView != null)
		{
			this.spawnPool.Despawn(this.nextView.transform);
		}
		// The indexer throws if the index has no entry in the table.
		this.nextView = this.spawnPool.Spawn(this.viewInstanceDictionary[this.currentViewIndex]).GetComponent<View>();
		// Logs and stops when the spawned object has no View component, so nothing walks in.
		if (this.nextView == null)
		{
			Debug.LogError("[ViewManager] Not found " + this.currentViewIndex);
			return;
		}
		// Positioned far offscreen so Setup runs while the view is out of sight.
		this.PlaceOffscreen(this.nextView);
		this.nextView.Setup(this.viewParams);
		base.StartCoroutine("ExecuteWalkIn");
	}

	public static void RefreshView()
	{
		SingletonMono<ViewManager>.I.RefreshCurrentView();
	}

	private IEnumerator ExecuteWalkOut()
	{
		// If this returns false, the switch stops here: the old view stays and nothing new is
		// spawned.
		if (!this.curView.PreWalkOut())
		{
			yield break;
		}
		yield return new WaitForSeconds(this.curView.WalkOut());
		this.curView.WalkedOut();
		yield return null;
		this.curView.SwitchingView();
		yield return null;
		if (this.curView != null)
		{
			// Releases the textures the view lists before the view goes back to the pool.
			Texture2D[] textures = this.curView.texturesUnloadWhenDestroy;
			for (int i = 0; i < textures.Length; i++)
			{
				if (textures[i] != null)
				{
					Resources.UnloadAsset(textures[i]);
				}
			}
			this.spawnPool.Despawn(this.curView.transform);
		}
		// Cleared so that RefreshView does nothing until the next view's walk-in sets curView.
		this.curView = null;
		yield return null;
		this.SpawnCurrentView();
		yield return null;
		yield break;
	}

	private void PlaceOffscreen(View view)
	{
		view.transform.SetParent(base.gameObject.transform);
		view.transform.localScale = Vector3.one;
		view.transform.localPosition = this.offscreenPosition;
	}

	private void PlaceOnscreen(View view)
	{
		view.transform.SetParent(base.gameObject.transform);
		view.transform.localScale = Vector3.one;
		view.transform.localPosition = this.onscreenPosition;
	}

	public static ViewIndex GetPreviousView()
	{
		// An empty stack reports EmptyView.
		if (ViewManager.stackView.Count == 0)
		{
			return ViewIndex.EmptyView;
		}
		return ViewManager.stackView[ViewManager.stackView.Count - 1];
	}

	public ViewIndex currentViewIndex;

	/// <summary>
	/// Back-stack of earlier views, with the most recent at the end; it is static, so it is shared
	/// through the class, not the instance.
	/// </summary>
	public static List<ViewIndex> stackView = new List<ViewIndex>();

	private Action switchAction;

	private Dictionary<ViewIndex, string> viewInstanceDictionary;

	private View curView;

	private View nextView;

	private ViewParams viewParams;

	private Vector3 offscreenPosition = new Vector3(-1000000f, 0f, 0f);

	private Vector3 onscreenPosition = Vector3.zero;

	private SpawnPool spawnPool;
}
