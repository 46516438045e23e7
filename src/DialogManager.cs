using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Singleton that keeps shown dialogs as a stack: the last entry of currentHome is always
/// currentDialog, and only that one may be hidden.
/// </summary>
public class DialogManager : SingletonMono<DialogManager>
{

    #region Private Member

    /// <summary>
    /// Dictionary save IIndex and resource path relative for each dialog
    /// </summary>
    Dictionary<DialogIndex, string> dictResources;
    /// <summary>
    /// Shown dialogs in show order; the last element is the topmost one.
    /// </summary>
    List<BaseDialog> currentHome;
    BaseDialog currentDialog;

    /// <summary>
    /// Pool to spawn dialogs
    /// </summary>
    SpawnPool pool;

    /// <summary>
    /// Start this instance,where create the base map for this source
    /// </summary>
    IEnumerator Start()
    {
        // Waits one frame so the "DialogManager" pool registered with PoolManager exists before it
        // is looked up. Show or Hide called before this completes finds pool and currentHome still
        // null.
        yield return new WaitForEndOfFrame();
        this.SetupPool();
    }

    /// <summary>
    /// Setup all necessary information for this source
    /// </summary>
    private void SetupPool()
    {
        pool = PoolManager.Pools["DialogManager"];

        //Setup list resource of each dialog
        dictResources = new Dictionary<DialogIndex, string>();
        // Each value must match a prefab name in the pool; a DialogIndex without an entry throws
        // KeyNotFoundException in DoShow.
        dictResources[DialogIndex.MessageDialog] = "MessageDialog";
        dictResources[DialogIndex.ExitGameDialog] = "ExitGameDialog";
        dictResources[DialogIndex.DailyLoginDialog] = "DailyLoginDialog"; 
        dictResources[DialogIndex.BuyZeniDialog] = "BuyZeniDialog";
        dictResources[DialogIndex.MessageWithOptionDialog] = "MessageWithOptionDialog";
        dictResources[DialogIndex.BuyDiamondDialog] = "BuyDiamondDialog";
        dictResources[DialogIndex.BuyStarterPackDialog] = "BuyStarterPackDialog";
        dictResources[DialogIndex.BuyComboPack1Dialog] = "BuyComboPack1Dialog";
        dictResources[DialogIndex.BuyComboPack2Dialog] = "BuyComboPack2Dialog";
        dictResources[DialogIndex.YesNoDialog] = "YesNoDialog";
        dictResources[DialogIndex.BoosterDialog] = "BoosterDialog";
        dictResources[DialogIndex.AchievementDialog] = "AchievementDialog";
        dictResources[DialogIndex.BuyFighterPack1Dialog] = "BuyFighterPack1Dialog";
        dictResources[DialogIndex.BuyFighterPack2Dialog] = "BuyFighterPack2Dialog";
        dictResources[DialogIndex.BuyFighterPack3Dialog] = "BuyFighterPack3Dialog";
        dictResources[DialogIndex.BuyFighterPack4Dialog] = "BuyFighterPack4Dialog";
        dictResources[DialogIndex.BuyFighterPack50Dialog] = "BuyFighterPack50Dialog";
        dictResources[DialogIndex.BuyFighterPackAllDialog] = "BuyFighterPackAllDialog";
        dictResources[DialogIndex.RatingDialog] = "RatingDialog";
        dictResources[DialogIndex.GiftCodeDialog] = "GiftCodeDialog";
        dictResources[DialogIndex.NoelPackDialog] = "NoelPackDialog";
        dictResources[DialogIndex.NoelGiftDialog] = "NoelGiftDialog";
        dictResources[DialogIndex.BoosterDialogAfterBuyIAP] = "BoosterDialogAfterBuyIAP";
        dictResources[DialogIndex.DailyRewardDialog] = "DailyRewardDialog";
        dictResources[DialogIndex.HelpDialog] = "HelpDialog";
        dictResources[DialogIndex.ShowIAPCharacterDialog] = "ShowIAPCharacterDialog";

        dictResources[DialogIndex.BuyFighterPack5Dialog] = "BuyFighterPack5Dialog";
        dictResources[DialogIndex.BuyFighterPack6Dialog] = "BuyFighterPack6Dialog";
        dictResources[DialogIndex.BuyFighterPack7Dialog] = "BuyFighterPack7Dialog";
        dictResources[DialogIndex.BuyFighterPack8Dialog] = "BuyFighterPack8Dialog";

        currentHome = new List<BaseDialog>();
        currentDialog = null;
    }

    /// <summary>
    /// Shows the dialog
    /// </summary>
    /// <param name="dialogID">Dialog to show.</param>
    /// <param name="param">Dialog parameters.</param>
    private void DoShow(DialogIndex dialogID, DialogParams param)
    {
        // If the spawned object has no BaseDialog, nothing is added to the stack, but the spawned
        // instance stays out of the pool.
        BaseDialog dialog = pool.Spawn(dictResources[dialogID]).GetComponent<BaseDialog>();

        if (dialog == null)
        {
            Debug.LogError("View prefab not found " + dialogID);
            return;
        }

        //Make this popup under dialog
        dialog.transform_.SetParent(gameObject.transform);
		// Reset after reparenting, since a pooled instance may keep the scale and position of its
		// last use.
		dialog.transform_.localScale = Vector3.one;
        dialog.transform_.localPosition = Vector3.zero;
        dialog.dialogID = dialogID;
        dialog.Setup(param);
        // Renders the new dialog above every dialog already shown.
        dialog.transform.SetAsLastSibling();
        currentHome.Add(dialog);
        currentDialog = dialog;

        //Dialog walk in
        StartCoroutine("ExecuteWalkIn");
    }

    /// <summary>
    /// Hides the dialog and exec callback after that if need
    /// </summary>
    /// <param name="dialog">dialog to hide.</param>
    /// <param name="callback">Callback.</param>
    private void DoHide(BaseDialog dialog, System.Action callback)
    {
        // Hiding with nothing shown (Hide() while currentDialog is null) does nothing.
        if (dialog == null) return;
        
        //Check with current dialog
        if (dialog != currentDialog)
        {
            Debug.LogError("[DialogManager] Hide wrong dialog!!!");
            Debug.LogError("Current dialog: " + (currentDialog != null ? currentDialog.dialogID : DialogIndex.None));
            Debug.LogError("Hide dialog: " + dialog.dialogID);
            return;
        }

        // The coroutine body runs up to its first yield right away, so WalkOut is called on the
        // dialog while it is still currentDialog, before it is despawned.
        StartCoroutine(ExecuteWalkOut());
        
        //Remove from list
        currentHome.Remove(dialog);

        //Despawn out of pool
        if (pool.IsSpawned(dialog.gameObject.transform)) 
        {
            pool.Despawn(dialog.gameObject.transform);
        }

        //Unload unused assets
        Resources.UnloadUnusedAssets();
        // currentDialog still refers to the dialog just hidden, so these are its textures being
        // unloaded, after it has left the pool.
        if (currentDialog != null)
        {
            for (int i = 0; i < currentDialog.texturesUnloadWhenDestroy.Count; ++i)
            {
                if (currentDialog.texturesUnloadWhenDestroy[i] != null)
                {
                    Resources.UnloadAsset(currentDialog.texturesUnloadWhenDestroy[i]);
                }
            }

            // Second pass picks up assets that became unused once the textures above were
            // unloaded.
            Resources.UnloadUnusedAssets();
        }

        //If have more dialog, action walk in
        if (currentHome.Count > 0)
        {
            // The dialog below becomes the top one and plays its entry animation again.
            currentDialog = currentHome[currentHome.Count - 1];

            //Start walk in new panel
            StartCoroutine("ExecuteWalkIn");
        }
        else
        {
            currentDialog = null;
        }

        //Perform action if need in mid
        if (callback != null)
        {
            // Runs last, so a callback that shows a new dialog stacks it above the one just
            // revealed.
            callback();
        }
    }

    /// <summary>
    /// Execute the walk in
    /// </summary>
    /// <returns>The walk in.</returns>
    private IEnumerator ExecuteWalkIn()
    {
        if (currentDialog != null)
        {
            currentDialog.WalkIn();
        }

        // Completes in the same frame; the coroutine only wraps the synchronous call.
        yield break;
    }

    /// <summary>
    /// Execute the walk out
    /// </summary>
    /// <returns>The walk out.</returns>
    private IEnumerator ExecuteWalkOut()
    {
        if (currentDialog != null)
        {
            currentDialog.WalkOut();
        }

        yield break;
    }

	#endregion

    #region Public Member
	/// <summary>
	/// Return the last shown BaseDialog
	/// </summary>
	/// <returns>The dialog.</returns>
	public static BaseDialog CurrentDialog()
	{
		// Null when no dialog is shown.
		return I.currentDialog;
	}

    /// <summary>
    /// Shows the dialog
    /// </summary>
    /// <param name="dialogID">Dialog to show.</param>
    public static void Show(DialogIndex dialogID)
    {
        Show(dialogID, null);
    }

    /// <summary>
    /// Shows the dialog
    /// </summary>
    /// <param name="dialogID">Dialog to show.</param>
    /// <param name="param">Dialog parameters.</param>
    public static void Show(DialogIndex dialogID, DialogParams param)
    {
        I.DoShow(dialogID, param);
    }

    /// <summary>
    /// Hides current dialog
    /// </summary>
    public static void Hide()
    {
        // The same as hiding the top dialog; does nothing when none is shown.
        HideAndRun(I.currentDialog, null);
    }

    /// <summary>
    /// Hides given dialog
    /// </summary>
    /// <param name="dialog">Dialog to hide</param>
    public static void Hide(BaseDialog dialog)
    {
        HideAndRun(dialog, null);
    }

    /// <summary>
    /// Hides and run the specified action
    /// </summary>
    /// <param name="dialog">dialog to hide</param>
    /// <param name="callback">callback</param>
    public static void HideAndRun(BaseDialog dialog, System.Action callback)
    {
        I.DoHide(dialog, callback);
    }

	#endregion
    
}
