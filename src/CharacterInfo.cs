/*
 * Holds one fighter's configuration as a ScriptableObject asset: name, animator controller name,
 * stats, colors, data for each move, attack, counter and dash, and the hit and sound tables. The
 * nested serializable classes carry no logic. They exist so the inspector can show their fields
 * and save them inside the asset.
 */
using UnityEngine;

public class CharacterInfo : ScriptableObject
{
    public string fighterName;
    public string animatorController;

    // player stats
    public int maxHP;
    public int def;
    public float maxKI;
    public Vector2 moveSpd;
    public Color kiColor;
    public Color ghostColor;

    // move info
    public NormalMoveData normalMoveData;
    public UltimateMoveData ultimateMoveData;
    public UltimateMoveS1Data ultimateMoveS1Data;
    public UltimateMoveS2Data ultimateMoveS2Data;
    public UltimateMoveS3Data ultimateMoveS3Data;
    public SuperMoveData superMoveData;
    public ChargeEnergyData chargeEnergyData;

    public AtkStateData[] atkData;
    public CounterStateData counterStateData;
    public DashStateData dashStateData;

    /// <summary>
    /// Each HitData carries its own index field, so an entry's position in this array is not its
    /// key.
    /// </summary>
    public HitData[] hitDataList;
    /// <summary>
    /// AudioHandle.InitAudio and LoadAudio take this SoundData type. PlaySound matches on the
    /// soundIndex values, so if two entries share an index, the second one can never be played.
    /// </summary>
    public SoundData[] soundData;

    public string ultimateCustom;
}

[System.Serializable]
public class NormalMoveData
{
    public Projectile projectile;
    public ParticleEffect particleFx;
    public float endTime;
    public float kiCost;
}

[System.Serializable]
public class UltimateMoveData
{
    public Projectile projectile;
    public ParticleEffect[] prepareFx;
    public ParticleEffect[] auraFx;
    public float endTime;
    public float chargeEnergyTime;
    public float pushSpeed;
    public float kiCost;
    public string animationName;
    public bool isShowAura;
}

[System.Serializable]
public class UltimateMoveS1Data
{
    public Projectile projectile;
    public float endTime;
    public float chargeEnergyTime;
    public float pushSpeed;
    public string animationName;
    public float kiCost;
    public bool isShowAura;
}

[System.Serializable]
public class UltimateMoveS2Data
{
    public Projectile projectile;
    public float endTime;
    public float chargeEnergyTime;
    public float pushSpeed;
    public string animationName;
    public float kiCost;
    public bool isShowAura;

    public int numProjectile;
    /// <summary>
    /// Applies to newly created entries. An asset that has already saved a value keeps that value.
    /// </summary>
    public bool randomPos = true;
}

[System.Serializable]
public class UltimateMoveS3Data
{
    public Projectile projectile;
    public float endTime;
    public float chargeEnergyTime;
    public float pushSpeed;
    public string animationName;
    public float kiCost;
    public bool isShowAura;

    /// <summary>
    /// Unlike UltimateMoveS2Data, this has no randomPos flag.
    /// </summary>
    public int numProjectile;
}

[System.Serializable]
public class AtkStateData
{
    /// <summary>
    /// A SoundIndex key rather than a clip, of the same type that SoundData.soundIndex uses.
    /// </summary>
    public SoundIndex atkSound;
    public float spdMax;
    public float moveTime;
    public float friction;
    public float endTime;
    public float changeTime;
}

[System.Serializable]
public class SuperMoveData
{
    public SoundIndex pushSound;
    public SoundIndex atkSound;
    public float moveTime;
    public float endMoveTime;
    public float endAtkTime;
    public float spdMax;
    public float friction;
}

[System.Serializable]
public class ChargeEnergyData
{
    public float recoverySpd;
    public float waitTime;
    public float tranformTime;
}

[System.Serializable]
public class CommonParticleEffect
{
    public Transform prefab;
    public Vector3 offset;
}

/// <summary>
/// Projectile and ParticleEffect have identical fields, but they are separate types, so a field of
/// one cannot hold the other.
/// </summary>
[System.Serializable]
public class Projectile
{
    public Transform prefab;
    public float timeCreate;
    public Vector3 offset;
    public bool isAutoDestroy;
}

[System.Serializable]
public class ParticleEffect
{
    public Transform prefab;
    public float timeCreate;
    public Vector3 offset;
    public bool isAutoDestroy;
}

[System.Serializable]
public class DashStateData
{
    public float waitTime;
    public float changeTime;
    public float endTime;
    public float kiCost;
}

[System.Serializable]
public class CounterStateData
{
    public float spd;
    public float moveTime;
    public float friction;
    public float endTime;
    public float counterTime;

    public Projectile[] projectile;
    public ParticleEffect[] particleFx;
}

[System.Serializable]
public class GuardStateData
{
    public SoundIndex hitSound;
    public Transform hitPrefab;
}

[System.Serializable]
public class SoundData
{
    public SoundIndex soundIndex;
    public AudioClip clip;
    public bool isLoop;

    /// <summary>
    /// Range only limits the inspector slider. Code can still assign any float, and Sound.Play
    /// copies the stored value straight onto the AudioSource.
    /// </summary>
    [Range(0f, 1f)]
    public float volume = 0.7f;
    [Range(.5f, 1.5f)]
    public float pitch = 1f;
}
