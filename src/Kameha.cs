/*
 * Drives an energy beam that stretches from a start point toward an end point, and fits its middle
 * sprite and box collider to the current length every frame. StartSkill resets the per-use state
 * and lays out the minimum-length beam through SetPos. Update then changes the length by the
 * owner's push speed minus any push the opposing beam applied this frame, and box-casts the beam's
 * area. Touching another beam can lock both into a push contest through OppenentPushSpeed.
 * Touching a character hitbox deals up to five timed light hits, then a final hit that freezes the
 * beam.
 */
using System;
using UnityEngine;
using PathologicalGames;

public class Kameha : BaseSkill
{
    //---------
    public float moveSpeed = 1f;
    public float height;
    public Transform startPoint; // Điểm bắt đầu của Path
    public Transform midPoint; // Điểm giữa của Path
    public Transform endPoint;   // Điểm kết thúc của Path
    float sppedHitOpenent;
    /// <summary>
    /// StartSkill sets each of these once, to a quarter of the matching sprite's pixel width.
    /// </summary>
    float width, sWidth, eWidth; // Kích thước co kéo
    Vector2 uvFactor = new Vector2(1, 1); // Hệ số co kéo của texture
    Vector2 uvOriginal = new Vector2(0, 0);

    Transform transform_;
    /// <summary>
    /// Set by the opposing beam through OppenentPushSpeed and cleared at the end of every
    /// UpdateWidth, so it slows the beam only in frames where the opponent pushes again.
    /// </summary>
    float totalSlowForce;
    float facingSign = 1;
    /// <summary>
    /// Current beam length in the collider's local units; it starts at sWidth + eWidth and changes
    /// every frame in UpdateWidth.
    /// </summary>
    float offsetBeam;
    SpriteRenderer midBeam;
    BoxCollider2D beamCollider;
    PathologicalGames.SpawnPool spam;
    HitData Hit0;
    HitData Hit1;
    float hitTime = 0;
    /// <summary>
    /// Counts light hits dealt to characters; the contact after the fifth one deals Hit0 and stops
    /// the beam.
    /// </summary>
    int hitCount = 0;
    /// <summary>
    /// Marks that the beam contest was accepted; after that, each frame pushes the other beam.
    /// </summary>
    bool hit1Open = false;
    /// <summary>
    /// Marks that the first contact with another beam was already judged, so the contest check runs
    /// only once per use.
    /// </summary>
    bool opponenHit = false;
    bool stop = false;
    //---------
    void Start()
    {
        transform_ = transform;
    }
    public override void StartSkill(BaseCharacter _owner)
    {
        base.StartSkill(_owner);
        Hit0 = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_0);
        Hit1 = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_1);
        // The sprite sizes and the collider are looked up only on first use, because beamCollider
        // stays set when this object is reused.
        if (beamCollider == null)
        {
            midBeam = midPoint.GetComponent<SpriteRenderer>();
            sWidth = startPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x / 4;
            width = midPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x / 4;
            eWidth = endPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x / 4;
            beamCollider = GetComponent<BoxCollider2D>();
        }
        // The push strength restarts from moveSpeed on every use; OwnerPushSpeed adds to it
        // afterward.
        sppedHitOpenent = moveSpeed;
        totalSlowForce = 0;
        hitTime = 0;
        hitCount = 0;
        hit1Open = false;
        opponenHit = false;
        stop = false;
        SetPos();
    }

    // Draw debug info
    void OnDrawGizmos()
    {
        // Same rotated box that KullieAutoDestroy casts, drawn in red in the editor.
        Vector2 pos = (startPoint.position + endPoint.position) / 2;
        float width = Vector3.Distance(startPoint.position, endPoint.position);
        Vector2 size = new Vector2(width, height); // width là chiều dài của tia laser

        Gizmos.color = Color.red;
        Gizmos.matrix = Matrix4x4.TRS(pos, startPoint.rotation, Vector3.one); // Xoay theo startPoint
        Gizmos.DrawWireCube(Vector2.zero, size); // Vẽ hcn
    }

    public override void OppenentPushSpeed(float speed)
    {
        // Overwrites rather than adds, so only the last push received before the next UpdateWidth
        // counts.
        totalSlowForce = speed;
    }

    void SetPos()
    {
        // The facing sign, +1 or -1, taken from the local x scale.
        facingSign = (transform.localScale.x > 0) ? 1 : -1;
        offsetBeam = sWidth + eWidth;
        // Places the end point at the minimum length in world units; lossyScale.x turns the local
        // length into a world distance.
        endPoint.position = startPoint.position + startPoint.right * facingSign * offsetBeam * transform.lossyScale.x;

        Vector2 boxSize = beamCollider.size;
        boxSize.x = offsetBeam;
        beamCollider.size = boxSize;

        // Shifting the box by half its width makes it run from the object's origin forward to the
        // beam length, instead of being centred on the origin.
        boxSize.x = boxSize.x / 2;
        boxSize.y = 0;
        beamCollider.offset = boxSize;

        Vector3 midPointScale = midPoint.localScale;
        midPointScale.x = 1;
        midPoint.localScale = midPointScale;
    }
    // Update is called once per frame
    void Update()
    {
        // After the final hit lands, the beam no longer grows, moves its end or checks contacts.
        if(stop)
        {
            return;
        }
        UpdateWidth();
        KullieAutoDestroy();
        
    }

    /// <summary>
    /// Hàm kiểm tra va chạm
    /// </summary>
    void KullieAutoDestroy()
    {
        Vector2 pos = (startPoint.position + endPoint.position) / 2;
        float width = Vector3.Distance(startPoint.position, endPoint.position);
        Vector2 size = new Vector2(width, height); // width là chiều dài của tia laser
        // A cast with zero distance acts as an overlap test of the rotated box that covers the
        // whole beam between its start and end points.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(pos, size, startPoint.eulerAngles.z, Vector2.zero, 0f, targetMask);
        int count = hits.Length;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (hits[i].transform.Equals(transform_))
                {
                    continue;
                }
                else if (hits[i].collider.CompareTag("KI_BLAST"))
                {
                    hits[i].collider.GetComponent<BaseSkill>().GetDestroy();
                }
                else
                {
                    if (hits[i].collider.CompareTag("KI_BEAM"))
                    {
                        BaseSkill ki = hits[i].collider.GetComponent<BaseSkill>();
                        PowerOrb powerOrb = ki as PowerOrb;
                        if (ki != null && powerOrb == null)
                        {
                            // In later frames, if the contest was accepted, the beam keeps pushing
                            // the other beam and reads no more contacts this frame; if the contest
                            // was refused, the same collider falls through to the hitbox check.
                            if (opponenHit == true)
                            {
                                if (hit1Open)
                                {
                                    ki.OppenentPushSpeed(sppedHitOpenent);
                                    break;
                                }
                            }
                            else
                            {
                                // The contest starts only when both beams detect a character
                                // ahead; in that case the owner's state is reloaded.
                                opponenHit = true;
                                if (ki.CanHitOppenent() == true && CanHitOppenent() == true)
                                {
                                    hit1Open = true;
                                    ki.OppenentPushSpeed(sppedHitOpenent);
                                    owner.currentState.ReloadState(new SuperSkillReloadParam(false, true, false));
                                    break;
                                }
                            }
                        }
                    }
                    HitboxArea hitbox = hits[i].collider.GetComponent<HitboxArea>();
                    if (hitbox != null)
                    {
                        // Contacts spaced more than 0.15 s apart deal Hit1 five times; the next
                        // contact, with hitCount at 5, deals Hit0, sets stop and reloads the
                        // owner's state.
                        if (hitCount < 5)
                        {
                            if (Time.time - hitTime > 0.15f)
                            {
                                hitCount++;
                                hitTime = Time.time;
                                hitbox.parent.OnGetHit(Hit1, hits[i].point);
                                // spawn hit fx
                                Transform hitFx = owner.effectSpam.SpawnPrefab(Hit1.hitFx);
                                hitFx.position = hits[i].point;
                            }
                        }
                        else
                        {
                            stop = true;
                            hitbox.parent.OnGetHit(Hit0, hits[i].point);
                            Transform hitFx = owner.effectSpam.SpawnPrefab(Hit0.hitFx);
                            hitFx.position = hits[i].point;
                            owner.currentState.ReloadState(new SuperSkillReloadParam(true, false, false));
                        }
                    }
                }
            }
        }
    }
    public override bool CanHitOppenent()
    {
        // Tính toán vị trí của ô boxcast để DETECT vật thể, thay vì khoảng cách khi KI đơn vị là pixel
        Vector3 direction = startPoint.right * facingSign;
        Vector3 originPos = startPoint.position;
        // The box is 2000 long and centred 1000 ahead of the start point along the facing
        // direction, so it covers the start point out to 2000 units ahead.
        Vector3 otherPos = originPos + direction * 1000;
        Vector2 detec_size = new Vector2(2000, height);
        RaycastHit2D[] hits_detect = Physics2D.BoxCastAll(otherPos, detec_size, startPoint.eulerAngles.z, Vector2.zero, 0f, targetMask);
        int detectCount = hits_detect.Length;
        if (detectCount > 0)
        {
            for (int i = 0; i < detectCount; i++)
            {
                if (hits_detect[i].transform.Equals(transform_))
                {
                    continue;
                }
                else if (hits_detect[i].collider.CompareTag("KI_BLAST"))
                {
                    continue;
                }
                else if (hits_detect[i].collider.CompareTag("KI_BEAM"))
                {
                    continue;
                }
                else
                {
                    HitboxArea hitbox = hits_detect[i].collider.GetComponent<HitboxArea>();
                    if (hitbox != null)
                    {
                        // Only a character hitbox counts; the beam itself, blasts and other beams
                        // are skipped.
                        return true;
                    }

                }
            }
        }
        return false;
    }
    public override void OwnerPushSpeed(float speed)
    {
        // Adds to the push, so repeated calls keep strengthening it until StartSkill resets it.
        sppedHitOpenent += speed;
    }
    void UpdateWidth()
    {
        Vector3 direction = startPoint.right * facingSign;
        // With sppedHitOpenent 3, totalSlowForce 1, a 0.02 s frame and lossyScale.x 2, the length
        // grows by 2 × 0.02 / 2 = 0.02 local units; a stronger opposing push makes it shrink.
        offsetBeam = offsetBeam + (sppedHitOpenent - totalSlowForce) * Time.deltaTime / transform.lossyScale.x;
        endPoint.position = startPoint.position + direction * (offsetBeam - 1) * transform.lossyScale.x;

        Vector2 boxSize = beamCollider.size;
        boxSize.x = offsetBeam;
        beamCollider.size = boxSize;

        boxSize.y = 0;
        boxSize.x = boxSize.x / 2;
        beamCollider.offset = boxSize;

        Vector3 midPointScale = midPoint.localScale;
        // The middle sprite covers the length left over after the two end caps; with sWidth 8,
        // eWidth 8, width 16 and offsetBeam 48, the scale is (48 − 8 − 8) / 16 = 2.
        midPointScale.x = (offsetBeam - sWidth - eWidth) / width;
        midPoint.localScale = midPointScale;
        // Matching the texture scale to the sprite scale tiles the texture instead of stretching
        // it; the offset scrolls the texture at 5 units per second.
        uvFactor.x = midPointScale.x;
        midBeam.material.mainTextureScale = uvFactor;
        uvOriginal.x = Time.time * 1 * -5;
        midBeam.material.mainTextureOffset = uvOriginal;
        totalSlowForce = 0;
        // If the beam is pushed back below the caps' combined width, it reports to the owner's
        // state; this repeats every frame while the length stays that short.
        if (offsetBeam < sWidth + eWidth)
        {
            owner.currentState.ReloadState(new SuperSkillReloadParam(true, true, true));
        }
    }
    void Pool(PathologicalGames.SpawnPool p_)
    {  
        spam = p_;
    }
}
