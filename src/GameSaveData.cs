/*
 * Holds one player's saved progress: currencies, counters, flags, timestamps, a map of daily
 * tasks, a map of purchases and the names of unlocked fighters. Every property reads and writes
 * its backing field with no checks, so values such as negative currency are stored exactly as
 * given. The three collections start null, so InitData, or assigning them through their setters,
 * must come before UnlockNewCharacter or GetNumUnlockedCharacter. InitData builds the unlock list
 * from the fighter config, so that config must be loaded before it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSaveData
{
   private int _codeVersion = 0;

   public int codeVersion
   {
      get { return _codeVersion; }
      set { _codeVersion = value; }
   }
   
   private int _zeni;

   public int zeni
   {
      get { return _zeni; }
      set { _zeni = value; }
   }
   
   private int _diamond;

   public int diamond
   {
      get { return _diamond; }
      set { _diamond = value; }
   }

   private bool _buffgold;

   public bool buffgold
   {
      get { return _buffgold; }
      set { _buffgold = value; }
   }
   
   private int _dailyDiamondRemain = 0;

   public int dailyDiamondRemain
   {
      get { return _dailyDiamondRemain; }
      set { _dailyDiamondRemain = value; }
   }
   
   /// <summary>
   /// Unlike the other backing fields this one is public, so it can be written directly or through
   /// playedDay; both refer to the same value.
   /// </summary>
   public int playedDay_ = 0;

   public int playedDay
   {
      get { return playedDay_; }
      set { playedDay_ = value; }
   }

   private int _ratingCounter = 0;

   public int ratingCounter
   {
      get { return _ratingCounter; }
      set { _ratingCounter = value; }
   }

   private int _rewardVideoView = 0;

   public int rewardVideoView
   {
      get { return _rewardVideoView; }
      set { _rewardVideoView = value; }
   }
   
   /// <summary>
   /// Holds the enum's zero value until assigned; InitData does not set it.
   /// </summary>
   private GameDifficult _gameDifficult;

   public GameDifficult gameDifficult
   {
      get { return _gameDifficult; }
      set { _gameDifficult = value; }
   }
   
   private int _dayLogin = 0;

   public int dayLogin
   {
      get { return _dayLogin; }
      set { _dayLogin = value; }
   }

   private int _friezaAdsWatched = 0;

   public int friezaAdsWatched
   {
      get { return _friezaAdsWatched; }
      set { _friezaAdsWatched = value; }
   }
   
   private int _futureAdsWatched = 0;

   public int futureAdsWatched
   {
      get { return _futureAdsWatched; }
      set { _futureAdsWatched = value; }
   }

   private int _frieza3AdsWatched = 0;

   public int frieza3AdsWatched
   {
      get { return _frieza3AdsWatched; }
      set { _frieza3AdsWatched = value; }
   }
   
   private int _totalAdsWatched = 0;

   public int totalAdsWatched
   {
      get { return _totalAdsWatched; }
      set { _totalAdsWatched = value; }
   }
   
   private int _boostPower = 0;

   public int boostPower
   {
      get { return _boostPower; }
      set { _boostPower = value; }
   }
   
   private int _boostHp = 0;

   public int boostHp
   {
      get { return _boostHp; }
      set { _boostHp = value; }
   }
   private int _boostKi = 0;

   public int boostKi
   {
      get { return _boostKi; }
      set { _boostKi = value; }
   }
   /// <summary>
   /// Keyed by int; null until InitData or the setter assigns a dictionary.
   /// </summary>
   private Dictionary<int, DailyTaskData> _dailyTask;

   public Dictionary<int, DailyTaskData> dailyTask
   {
      get { return _dailyTask; }
      set { _dailyTask = value; }
   }

   private bool _refreshDailyTaskReward = false;

   public bool refreshDailyTaskReward
   {
      get { return _refreshDailyTaskReward; }
      set { _refreshDailyTaskReward = value; }
   }
   
   private bool _doubleDailyTaskReward = false;

   public bool doubleDailyTaskReward
   {
      get { return _doubleDailyTaskReward; }
      set { _doubleDailyTaskReward = value; }
   }

   private int _blueVegetaAdsWatched = 0;

   public int blueVegetaAdsWatched
   {
      get { return _blueVegetaAdsWatched; }
      set { _blueVegetaAdsWatched = value; }
   }

   private int _lastHeroChoose = 0;

   public int lastHeroChoose
   {
      get { return _lastHeroChoose; }
      set { _lastHeroChoose = value; }
   }

   /// <summary>
   /// InitData never assigns this, so it stays DateTime.MinValue until the setter is used.
   /// </summary>
   private DateTime _lastLogin;

   public DateTime lastLogin
   {
      get { return _lastLogin; }
      set { _lastLogin = value; }
   }

   private DateTime _lastFreeCasino;

   public DateTime lastFreeCasino
   {
      get { return _lastFreeCasino; }
      set { _lastFreeCasino = value; }
   }
   
   private DateTime _starterPackTime;

   public DateTime starterPackTime
   {
      get { return _starterPackTime; }
      set { _starterPackTime = value; }
   }
   
   //IAPs
   private Dictionary<string, int> _iapPurchased;

   /// <summary>
   /// Keyed by string with an int value; null until InitData replaces it with an empty map.
   /// </summary>
   public Dictionary<string, int> iapPurchased
   {
      get { return _iapPurchased; }
      set { _iapPurchased = value; }
   }

   #region Characters
   //unlock colection
   private List<string> _unlockCharacter;

   public List<string> unlockCharacter
   {
      get { return _unlockCharacter; }
      set { _unlockCharacter = value; }
   }
   
   private bool _isUnlockAds = false;

   public bool isUnlockAds
   {
      get { return _isUnlockAds; }
      set { _isUnlockAds = value; }
   }

   /// <summary>
   /// Resets currencies, counters and dates for a new profile, starts empty task and purchase
   /// maps and rebuilds the unlock list; boosts and ad counters keep whatever they held.
   /// </summary>
   public void InitData()
   {
      dayLogin = 0;
      zeni = 0;
      diamond = 0;
      rewardVideoView = 0;
      lastHeroChoose = 0;
      // Puts the last free casino time a full year before now, whereas starterPackTime starts at
      // the moment of initialization.
      lastFreeCasino = DateTime.Now.AddYears(-1);
      starterPackTime = DateTime.Now;
      playedDay = 0;
      // Both maps are replaced with new empty ones, discarding any entries held before the call.
      dailyTask = new Dictionary<int, DailyTaskData>();
      iapPurchased = new Dictionary<string, int>();

      //unlock characters
      unlockCharacter = new List<string>();
      // Walks the records in config order, so unlockCharacter lists the free fighters in the same
      // order as the config.
      var characters = ConfigDataManager.configFighter.records;
      for (int i = 0; i < characters.Count; i++)
      {
         // Only the fighters that cost nothing start unlocked; coming-soon fighters are left out.
         if (characters[i].unlock_price == 0 && characters[i].price_type != CurrencyType.COMMING_SOON)
         {
            unlockCharacter.Add(characters[i].name);
         }
      }
   }

   /// <summary>
   /// Appends without checking for an existing entry, so a name added twice appears twice and
   /// counts twice in GetNumUnlockedCharacter; unlockCharacter must already be non-null.
   /// </summary>
   public void UnlockNewCharacter(string name)
   {
      unlockCharacter.Add(name);
   }

   /// <summary>
   /// Returns the list length, which after InitData alone equals the number of fighters in the
   /// config with unlock_price 0 that are not COMMING_SOON.
   /// </summary>
   public int GetNumUnlockedCharacter()
   {
      return unlockCharacter.Count;
   }
   #endregion
}
