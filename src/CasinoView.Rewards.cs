public partial class CasinoView
{
    /// <summary>
    /// Fills the eight wheel slots (chances sum to CHANCE_TOTAL). The last slot is the first fighter
    /// of LuckyCasinoRewardPool that is in the fighter table and not unlocked yet, or 50 diamonds
    /// when there is none. A built table is kept until it is cleared or lacks its fighter index.
    /// </summary>
    private void BuildRewardTable ()
    {
        if (CasinoRewards != null && character_unlock >= 0) return;

        character_unlock = -1;
        for (var i = 0; i < LuckyCasinoRewardPool.Length && character_unlock < 0; i++) {
            var name = LuckyCasinoRewardPool[i];
            var index = ConfigDataManager.configFighter.records.FindIndex ((ConfigFighterRecord x) => x.name == name);
            if (index >= 0 && !SingletonMono<DataManager>.I.HasUnlockedCharacter (name)) {
                character_unlock = index;
            }
        }

        CasinoRewards = new RewardEntry[] {
            new RewardEntry (CasinoRewardType.ZENI, 100, 30000),
            new RewardEntry (CasinoRewardType.DIAMOND, 5, 15000),
            new RewardEntry (CasinoRewardType.ZENI, 300, 20000),
            new RewardEntry (CasinoRewardType.DIAMOND, 10, 8000),
            new RewardEntry (CasinoRewardType.ZENI, 500, 15000),
            new RewardEntry (CasinoRewardType.DIAMOND, 20, 4000),
            new RewardEntry (CasinoRewardType.ZENI, 1000, 7000),
            character_unlock >= 0
                ? new RewardEntry (CasinoRewardType.FIGHTER, 1, 1000)
                : new RewardEntry (CasinoRewardType.DIAMOND, 50, 1000)
        };
    }
}
