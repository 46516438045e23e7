/*
 * Confirm dialog data: a message plus actions for yes and no.
 */
using System;

public class ConfirmDialogData
{
    public string msg;

    public Action OnYesOption;
    public Action OnNoOption;
}
