/*
 * Settings for one kind of hit, kept in CharacterInfo.hitDataList and edited in the inspector. The
 * class holds data only.
 */
using UnityEngine;

[System.Serializable]
public class HitData
{
    public HitDataIndexName index;
    public HitType hitType;
    public HitDirection hitDirection;
    public int dame;
    public Transform hitFx;
    public SoundIndex hitSound;

    public float pushForce;
    public float friction;

    public float stunTime;
    public float moveTime;

    public bool canCounter;
    public bool canBreakBlock;
}
