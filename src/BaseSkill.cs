using UnityEngine;

/// <summary>
/// Base of the projectile skills (KiBlast, Kameha, PowerOrb). StartSkill records the fighter that
/// fired it and aims at that fighter's opponent layers. Every other hook is a no-op by default.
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

    public virtual void SetHitData(HitDataIndexName hit, float multiplier)
    {
    }

    public virtual void GetDestroy()
    {
    }

    public virtual bool CanHitOppenent()
    {
        return false;
    }

    public virtual void OwnerPushSpeed(float speed)
    {
    }

    public virtual void OppenentPushSpeed(float speed)
    {
    }

    public BaseCharacter GetOwner()
    {
        return owner;
    }
}
