/*
 * Per-task state saved as JSON under the short keys n and ic; a new task starts at zero and
 * unclaimed.
 */
using Newtonsoft.Json;

public class DailyTaskData
{
    [JsonProperty(PropertyName = "n")] //number information
    public int number { get; set; }
    [JsonProperty(PropertyName = "ic")] //isCollected
    public bool isClaimed { get; set; }

    public DailyTaskData()
    {
        number = 0;
        isClaimed = false;
    }
}
