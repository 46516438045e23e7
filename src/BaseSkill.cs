using UnityEngine;

/// <summary>
/// Base of the projectile skills (KiBlast, Kameha, PowerOrb). A skill is spawned from the owner's
/// effect pool; StartSkill records the fighter that fired it and aims it at that fighter's opMask
/// (the opponent's body and the projectile layer).
/// </summary>
public class BaseSkill : MonoBehaviour
{
    protected BaseCharacter owner;
    public LayerMask targetMask;

    /// <summary>
    /// The same fighter as owner, under the name PowerOrb uses.
    /// </summary>
    protected BaseCharacter AIOwner
    {
        get { return owner; }
    }

    public virtual void StartSkill(BaseCharacter owner_)
    {
        owner = owner_;
        targetMask = owner_.opMask;
    }

    /// <summary>
    /// Which of the owner's hit data the skill deals, and the share of it; a skill that takes its
    /// hit data in StartSkill (a beam or an orb) keeps it.
    /// </summary>
    public virtual void SetHitData(HitDataIndexName hit, float multiplier)
    {
    }

    /// <summary>
    /// Another skill put this one out: it goes back to the owner's effect pool.
    /// </summary>
    public virtual void GetDestroy()
    {
        owner.effectSpam.DespawnPrefab(transform);
    }

    /// <summary>
    /// Whether an opponent stands in the skill's path; only beams and orbs look.
    /// </summary>
    public virtual bool CanHitOppenent()
    {
        return false;
    }

    /// <summary>
    /// The owner pushes the skill harder in a clash.
    /// </summary>
    public virtual void OwnerPushSpeed(float speed)
    {
    }

    /// <summary>
    /// The opposing skill's push this frame.
    /// </summary>
    public virtual void OppenentPushSpeed(float speed)
    {
    }

    public BaseCharacter GetOwner()
    {
        return owner;
    }
}
