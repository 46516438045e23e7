/*
 * Holds the state every fighter shares: hit points, ki, power level, facing, current state and
 * links to its animator, audio, hub and effects. The HP and KI setters push each change to the
 * hub, so values should be written through them, and hub (plus effectSpam for KI) must be set
 * first. Power-dependent data comes from powerInfos indexed by currentPowerLevel. The base
 * InitFighter does nothing, so a subclass must fill powerInfos before currentPowerData,
 * isMaxPowerLevel or GetHitData are read. Most combat hooks are empty virtual methods for
 * subclasses to override.
 */
using DG.Tweening;
using UnityEngine;

public class BaseCharacter : MonoBehaviour
{
    [HideInInspector] public BaseCharacter _oppenent;

    public LayerMask opMask;

    [HideInInspector] public SpineAnimator animator;

    [HideInInspector] public FighterEffectSpam effectSpam;

    [HideInInspector] public GhostEffect ghostEffect;

    [HideInInspector] public AudioHandle audioHandle;

    [HideInInspector] public FighterMoveController2D moveHandler;
    [HideInInspector] public bool canBeAtkCombo = true;


    protected CharacterInfo[] powerInfos;
    protected int currentPowerLevel;

    protected Transform characterTransform;
    protected Transform anchorTransform;


    [HideInInspector] public Transform _trans;

    [HideInInspector] public bool isFacingRight;

    [HideInInspector] public bool canBeDashAtk;
    [HideInInspector] public bool canCounterAtk;

    protected bool trainingFlag;

    public BasicState currentState;

    protected bool isInvincible;

    protected bool deadFlag;

    [HideInInspector] public Hub hub;

    protected int maxHp;
    private int _currentHp;
    protected float superKiThreshold;
    private float _ki;
    protected int def;
    protected HitDataIndexName currentHitDataIndex;


    public virtual void InitFighter(CharacterInfo[] _lvPowerInfo)
    {

    }

    public int GetCurrentHp() => _currentHp;

    /// <summary>
    /// With three power entries this is true only at level 2.
    /// </summary>
    public bool isMaxPowerLevel => currentPowerLevel == powerInfos.Length - 1;

    public virtual void AlertUltimateMove()
    {
    }

    public bool isDead => deadFlag;

    /// <summary>
    /// True at any level above the first.
    /// </summary>
    public bool showPowerAura => currentPowerLevel > 0;

    public bool isTraining => trainingFlag;

    public int HP
    {
        get => _currentHp;
        set
        {
            // A value of zero or below calls OnDead once, which sets the bar to 0 and skips the
            // ratio update; later hits on the fallen fighter do not end the fight again.
            _currentHp = value;
            if (_currentHp <= 0)
            {
                if (!deadFlag) OnDead();
                return;
            }

            // The float cast matters: integer division would give 0 for any hp below max. For
            // example, 250 of 1000 sends 0.25.
            hub.SetHp((float)_currentHp / maxHp);
        }
    }

    public virtual void Reborn(float hp)
    {
        // hp is a fraction of maxHp, e.g. 0.5 with maxHp 1000 gives 500. HP is set before deadFlag
        // is cleared, so a fraction giving 0 does not end the fight again, and deadFlag still ends up false.
        HP = (int)(hp * maxHp);
        deadFlag = false;
    }

    public float KI
    {
        get => _ki;
        // No clamping happens here: the raw value goes to the hub, and super effects show while ki
        // is at or above the threshold. With a threshold of 100, ki 100 shows them and 99.5 hides
        // them.
        set
        {
            _ki = value;
            hub.SetKi(_ki);
            effectSpam.ShowSuperFX(_ki >= superKiThreshold);
        }
    }
   

    public virtual void StartFight()
    {
    }

    /// <summary>
    /// Throws if currentPowerLevel falls outside powerInfos.
    /// </summary>
    public CharacterInfo currentPowerData
    {
        get { return powerInfos[currentPowerLevel]; }
    }

    /// <summary>
    /// An override that skips this base call leaves deadFlag false, so the HP setter would call
    /// OnDead again on every later lethal hit.
    /// </summary>
    public virtual void OnDead()
    {
        deadFlag = true;
        hub.SetHp(0);
    }

    public virtual void PlayAnimation(string animName)
    {
        animator.Play(animName);
    }

    public virtual void PlaySound(SoundIndex sound)
    {
        audioHandle.PlaySound(sound);
    }

    public virtual void OnGetHit(HitData hit, Vector3 position)
    {
    }

    public virtual void hitOpponent(Vector3 position)
    {
    }

    public virtual void OnWin()
    {
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnResume()
    {
    }

    public void SetHitDataIndex(HitDataIndexName index)
    {
        currentHitDataIndex = index;
    }

    /// <summary>
    /// Runs a linear search over the current power level's hit list and returns the first match, so
    /// a duplicate index resolves to its earlier entry. It returns null when nothing matches, so
    /// callers must check for it.
    /// </summary>
    public HitData GetHitData(HitDataIndexName index)
    {
        int listCount = currentPowerData.hitDataList.Length;
        for (int i = 0; i < listCount; i++)
        {
            if (currentPowerData.hitDataList[i].index == index)
            {
                return currentPowerData.hitDataList[i];
            }
        }

        return null;
    }

    public virtual void AlertAI(StateID stateID)
    {
    }

    /// <summary>
    /// Throws if currentState has not been assigned.
    /// </summary>
    public StateID stateID => currentState.ID;

    public CharacterInfo previousPowerData
    {
        // Only valid from level 1 up; at level 0 the index is -1 and the access throws.
        get { return powerInfos[currentPowerLevel - 1]; }
    }
}
