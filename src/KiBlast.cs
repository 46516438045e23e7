/*
 * Moves a pooled projectile straight along its right axis. Before each step it casts a ray over
 * the distance about to be travelled, so a fast blast cannot skip past a target between frames. An
 * enemy blast it meets is destroyed together with this one. Any other hit applies the stored hit
 * data to a character hitbox, if there is one, and despawns the blast.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class KiBlast : BaseSkill
{
    public float moveSpeed = 500;
    public float lifeTime = 5;
    public float autoScale;
    public float AutoScaleDelayTime = 0.5f;
    Transform transform_;
    /// <summary>
    /// Set when the ray touches anything; Dest reads it to spawn a hit effect, and Despawn clears
    /// it.
    /// </summary>
    bool hitSmt;
    HitData detail;
    void Despawn(PathologicalGames.SpawnPool p_)
    {
        hitSmt = false;
        // The pool removes the blast after lifeTime seconds.
        p_.Despawn(transform, lifeTime);
    }

    // Start is called before the first frame update
    void Start()
    {
        transform_ = transform;
    }
    public override void StartSkill(BaseCharacter owner_)
    {
        base.StartSkill(owner_);
        detail = owner.GetHitData(HitDataIndexName.NORMAL_MOVE);
        // Reset to unit scale on reuse; when autoScale is positive, the blast grows to autoScale
        // over lifeTime after the delay.
        transform.localScale = Vector3.one;
        if (autoScale > 0)
        {
            transform.DOScale(autoScale, lifeTime).SetDelay(AutoScaleDelayTime);
        }
    }

    public override void SetHitData(HitDataIndexName hit, float multi)
    {
        detail = owner.GetHitData(hit);
    }

    // Update is called once per frame
    void Update()
    {
        // With moveSpeed 500 and a 0.02 s frame, the step is 10 units, and Move casts a 10-unit
        // ray before the position advances.
        Vector3 dis = transform_.right * moveSpeed * Time.deltaTime;
        Move(dis);
        transform_.position += dis;
    }

    /// <summary>
    /// Di chuyển
    /// </summary>
    /// <param name="dis"></param>
    void Move(Vector2 dis)
    {
        RaycastHit2D hitTarget = Physics2D.Raycast(transform_.position, transform_.right, dis.magnitude, targetMask);
        if (hitTarget)
        {
            hitSmt = true;
            if (hitTarget.collider.CompareTag("KI_BLAST"))
            {
                BaseSkill ki = hitTarget.collider.GetComponent<BaseSkill>();
                // A blast with the same owner is left alone, though hitSmt is still set.
                if (ki != null && owner != ki.GetOwner())
                {
                    ki.GetDestroy();
                    owner.effectSpam.DespawnPrefab(transform_);
                }
            }
            else
            {
                HitboxArea hitbox = hitTarget.collider.GetComponent<HitboxArea>();
                if (hitbox != null)
                {
                    hitbox.parent.OnGetHit(detail, transform_.position);
                }
                owner.effectSpam.DespawnPrefab(transform_);
            }
        }
    }

    public override void GetDestroy()
    {
        owner.effectSpam.DespawnPrefab(transform);
    }
    void Dest(PathologicalGames.SpawnPool p_)
    {
        if (hitSmt)
        {
            Transform hitFx = owner.effectSpam.SpawnPrefab(detail.hitFx);
            hitFx.position = transform_.position;
        }

    }

  
}
