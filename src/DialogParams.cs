/*
 * Plain data holders, each deriving from the empty DialogParams base, which callers pass to
 * DialogManager.Show, which hands them to the spawned dialog's Setup.
 */
using System;

/// <summary>
/// Empty base type; Show without parameters passes null instead, so a dialog's Setup may receive
/// null.
/// </summary>
public class DialogParams {}
public class ShowIAPCharacterDialogParams : DialogParams
{
    public string SkinName;
    public int IAPIndex;

    /// <summary>
    /// Same key type that DialogManager maps to pooled prefab names.
    /// </summary>
    public DialogIndex PackDialog;
}

public class MessageDialogParams : DialogParams
{
    public string msg;
    public Action OnButtonOK;

}

public class MessageWithOptionDialogParams : DialogParams
{
	public string msg;
    public Action OnOptionButton;
    public Action OnBackButton;
	public string option;
	public string defaultOption;
    public bool isWatchAds;
}

public class BuyZeniDialogParams : DialogParams
{
	public int zeni;
}
public class BuyDiamondDialogParams : DialogParams
{
	public int diamond;
}

public class BuyStarterPackDialogParams : DialogParams
{
    public int zeni;
    public int diamond;
    public string fighter;
}

public class YesNoDialogParams : DialogParams
{
	public string msg;
	public Action OnYesOption;
	public Action OnNoOption;
}
