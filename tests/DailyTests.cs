/*
 * Exercises the daily login reward, the seven-day reward calendar, the new-day bonus and the daily
 * task panel through menu taps, button presses and edits to saved state. Days are made to pass
 * between boots, either through EditSavedGame on the saved game or, for the calendar, by rewriting
 * its JSON record in the prefs file with SetCalendarBackADay. Press honours a button's
 * interactable flag, so repeated claims behave as a player's taps would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyTests : GameTest
{
    /// <summary>
    /// Computed once for the class; tests use both its Day and its full value to make the saved
    /// login look a day old.
    /// </summary>
    static readonly DateTime Yesterday = DateTime.Now.AddDays(-1);

    static MenuView Menu => (MenuView)Game.CurrentView();
    /// <summary>
    /// SingleOrDefault yields null when no calendar dialog is open, which tests assert to show the
    /// calendar was not offered; two open calendars would throw.
    /// </summary>
    static DailyRewardDialog Calendar => Game.Dialogs().OfType<DailyRewardDialog>().SingleOrDefault();
    static int ClaimedDay => Singleton<DailyRewardManager>.I.GetClaimedDay();

    /// <summary>A tap on a button; one that is not interactable takes no tap.</summary>
    static void Press(Button button)
    {
        // A disabled button's handlers never run, so a second press on a claimed task goes through
        // the same check as a player's tap.
        if (button.interactable) button.onClick.Invoke();
        // Runs after the click as well as after a skipped one, so callers assert on the state the
        // press leads to.
        Game.Settle();
    }

    /// <summary>Dates the calendar's saved record (module "dailyreward") back a day, at the given claimed day.</summary>
    void SetCalendarBackADay(int? claimedDay = null)
    {
        // Saves first so the file at Prefs holds the current values before it is read and
        // rewritten.
        PlayerPrefs.Save();
        // The prefs file is a JSON object of keys to values, and the calendar record is itself a
        // JSON string under "module_dailyreward", hence the two deserialisations.
        var prefs = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Prefs));
        var record = JsonConvert.DeserializeObject<DailyRewardManager.DailyRewardSaveData>((string)prefs["module_dailyreward"]);
        // The record keeps the day of the year in UTC; on day 100 this writes 99, and on January 1
        // it writes the previous year's last day (365 or 366).
        record.LastClaimDay = DateTime.UtcNow.AddDays(-1).DayOfYear;
        // Null keeps the saved claimed day; 6 puts the calendar one claim before its last day.
        record.ClaimedDay = claimedDay ?? record.ClaimedDay;
        prefs["module_dailyreward"] = JsonConvert.SerializeObject(record);
        File.WriteAllText(Prefs, JsonConvert.SerializeObject(prefs));
        // Set after the file is written, pointing PlayerPrefs at the edited file for the next
        // Boot.
        PlayerPrefs.FilePath = Prefs;
    }

    [Fact]
    public void DailyLoginPaysOnceADayAndAgainTheNextDay()
    {
        Boot();
        Assert.Equal("CAN CLAIM", Menu.LBL_DAILY_LOGIN_TIME.text);
        Tap("MenuView", "OnDailyLoginReward");
        Assert.IsType<DailyLoginDialog>(Game.Dialogs().Single());
        // The first claim pays 15 zeni; the later boot still shows 15 and the day-old login makes
        // it 30, so each day pays once.
        Assert.Equal(15, Data.zeni);
        Assert.Matches(@"^\d\d:\d\d:\d\d$", Menu.LBL_DAILY_LOGIN_TIME.text);
        Tap("DailyLoginDialog", "OnOK");
        Tap("MenuView", "OnDailyLoginReward");
        // A second tap on the same day opens no dialog.
        Assert.Empty(Game.Dialogs());

        Boot();
        Assert.Equal(15, Data.zeni);
        Assert.NotEqual("CAN CLAIM", Menu.LBL_DAILY_LOGIN_TIME.text);

        // Both the saved day of the month and the full login time are moved back, so the next Boot
        // sees a new day.
        EditSavedGame(s => { s.dayLogin = Yesterday.Day; s.lastLogin = Yesterday; });
        Boot();
        Assert.Equal("CAN CLAIM", Menu.LBL_DAILY_LOGIN_TIME.text);
        Tap("MenuView", "OnDailyLoginReward");
        Assert.Equal(30, Data.zeni);
    }

    [Fact]
    public void CalendarOffersTheNextDayOnceEachNewDay()
    {
        Boot();
        Assert.Null(Calendar); // a new save counts today as taken
        SetCalendarBackADay();
        Boot();
        // Green marks the day to be claimed; index 0 is the first day, which pays 500 zeni.
        Assert.Equal(Color.green, Calendar.DayText[0].color);
        Press(Calendar.ClaimButton);
        Assert.Equal(500, Data.zeni);
        Assert.Contains("Your daily reward: 500 Zenni!!", Game.Describe());
        Assert.Equal(1, ClaimedDay);

        Boot();
        Assert.Null(Calendar);

        SetCalendarBackADay();
        Boot();
        // The first day now shows its claimed mark and the highlight moves to the second day,
        // which pays 10 diamonds.
        Assert.True(Calendar.ClaimedObj[0].activeSelf);
        Assert.Equal(Color.green, Calendar.DayText[1].color);
        Press(Calendar.ClaimButton);
        Assert.Equal(10, Data.diamond);
        Assert.Equal(2, ClaimedDay);
    }

    [Fact]
    public void CalendarShownAgainInTheSameSessionClaimsOneDayPerTap()
    {
        Boot();
        SetCalendarBackADay();
        Boot();
        Press(Calendar.ClaimButton);
        Tap("MessageDialog", "OnOK");
        // The night passes with the game open; the menu checks the calendar again when it shows.
        ((DailyRewardManager.DailyRewardSaveData)Singleton<DailyRewardManager>.I.GetData()).LastClaimDay = DateTime.UtcNow.AddDays(-1).DayOfYear;
        Singleton<DailyRewardManager>.I.Init();
        Game.Settle();
        // One tap claims only one more day: ClaimedDay is 2, and each of the first two rewards is
        // paid once (500 zeni, 10 diamonds).
        Press(Calendar.ClaimButton);
        Assert.Equal(2, ClaimedDay);
        Assert.Equal(10, Data.diamond);
        Assert.Equal(500, Data.zeni);
    }

    [Fact]
    public void LastCalendarDayGrantsItsFighterAndThenTheCalendarEnds()
    {
        Boot();
        // Six days taken means the next claim is the seventh, whose reward is the fighter Boss4.
        SetCalendarBackADay(claimedDay: 6);
        Boot();
        Press(Calendar.ClaimButton);
        Assert.Contains("Boss4", Data.saveData.unlockCharacter);
        Assert.Equal(7, ClaimedDay);

        SetCalendarBackADay();
        Boot();
        // With all seven days claimed, no calendar appears even on a new day.
        Assert.Null(Calendar);
    }

    [Fact]
    public void NewDayResetsTheTasksAndPaysABonusDay()
    {
        Boot();
        Data.UpdateDailyMission(1, 3);
        // Two bonus days left: the new day pays 25 diamonds and leaves 1; task progress and the
        // double-reward flag are reset.
        EditSavedGame(s => { s.lastLogin = Yesterday; s.dailyDiamondRemain = 2; s.doubleDailyTaskReward = true; });
        Boot();
        Assert.Equal(0, Data.GetDailyMission(1).number);
        Assert.False(Data.saveData.doubleDailyTaskReward);
        Assert.Equal(25, Data.diamond);
        Assert.Equal(1, Data.saveData.dailyDiamondRemain);
        Assert.Contains("You earned 25 diamond! Bonus remmains 1 days!", Game.Describe());

        // A second boot on the same day pays no bonus again and opens no dialog.
        Boot();
        Assert.Equal(25, Data.diamond);
        Assert.Empty(Game.Dialogs());
    }

    [Fact]
    public void FinishedTaskLightsTheBadgeAndIsClaimedOnce()
    {
        Boot();
        Assert.False(Menu.OBJ_DAILY_TASK_NOTE.activeSelf);
        Data.UpdateDailyMission(1, 3); // three versus matches, as the reward screen records them
        Boot();
        Assert.True(Menu.OBJ_DAILY_TASK_NOTE.activeSelf);
        Tap("MenuView", "OnDailyMission");
        // Opening the task panel clears the badge.
        Assert.False(Menu.OBJ_DAILY_TASK_NOTE.activeSelf);
        var row = Menu.OBJ_DAILY_TASK_PANEL.dailyTaskList[0];
        Assert.Equal("PROGRESS: 3/3", row.LBL_TASK_PROGRESS.text);
        // The task in the second row is not done, so its claim button takes no taps.
        Assert.False(Menu.OBJ_DAILY_TASK_PANEL.dailyTaskList[1].BTN_CLAIM.interactable);
        Press(row.BTN_CLAIM);
        Press(row.BTN_CLAIM);
        // Two presses still give 200 zeni, the row's reward paid once.
        Assert.Equal(200, Data.zeni);
        Assert.Equal("CLAIMED", row.LBL_CLAIM.text);
        // Claiming a task also moves daily mission 5 to 1.
        Assert.Equal(1, Data.GetDailyMission(5).number);
    }

    [Fact]
    public void AdOptionsDoubleTheRewardsAndRefreshTheClaimedTasks()
    {
        Boot();
        Data.UpdateDailyMission(1, 3);
        var panel = Menu.OBJ_DAILY_TASK_PANEL;
        Tap("DailyTaskPanel", "DoubleReward");
        // After the double-reward option the first row shows 400, twice its 200, and the option
        // turns off.
        Assert.Equal("x400", panel.dailyTaskList[0].LBL_REWARD.text);
        Assert.False(panel.BTN_DAILY_TASK_X2.interactable);
        Press(panel.dailyTaskList[0].BTN_CLAIM);
        Assert.Equal(400, Data.zeni);
        // Refresh stays off while any task is unclaimed; once every configured task is claimed it
        // turns on after the next boot.
        Assert.False(panel.BTN_DAILY_TASK_REFRESH.interactable);

        foreach (var task in ConfigDataManager.configDailyMission.records) Data.ClaimedDailyMission(task.id);
        Boot();
        panel = Menu.OBJ_DAILY_TASK_PANEL;
        Assert.True(panel.BTN_DAILY_TASK_REFRESH.interactable);
        // Refreshing makes the tasks claimable again and turns the refresh option off.
        Tap("DailyTaskPanel", "RefreshTask");
        Assert.Equal("CLAIM", panel.dailyTaskList[0].LBL_CLAIM.text);
        Assert.False(Data.GetDailyMission(1).isClaimed);
        Assert.False(panel.BTN_DAILY_TASK_REFRESH.interactable);
    }
}
