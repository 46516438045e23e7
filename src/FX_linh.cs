using UnityEngine;
//tự despawn vfx sau lifeTime
public class AutoDestroyFX : MonoBehaviour
{

  public float lifeTime  = 1f;

  /// <summary>
  /// Called on spawn from a pool; queues the despawn lifeTime seconds later.
  /// </summary>
  void ResetSpawnObject(PathologicalGames.SpawnPool pool)
  {
    pool.Despawn(transform , lifeTime);
  }
}

//auto chuyển động fx effect
public class AutoMoveFX : MonoBehaviour
{
  //có thể có speed hoặc hướng di chuyển từ ngoài

  public Vector3 moveDirection;
  public float speed;

  Transform _transform;

  // Use this for initialization
  void Start()
  {
    _transform = transform;
  }

  //chuyển động 
  // Update is called once per frame
  void Update()
  {
    // Speed scales moveDirection as given, so a non-unit direction changes the real speed.
    _transform.position += moveDirection * speed * Time.deltaTime;
  }
}
//play âm thanh
public class AutoPlayAudio : MonoBehaviour {
  public AudioSource source;
  public float lifeTime;
  void ResetSpawnObject(PathologicalGames.SpawnPool pool)
  {
    // Sound is skipped while muted, but the despawn below still runs.
    if (!SingletonMono<InGameManager>.I.isMute)
    {
      source.Play();
    }
    //time
    if (lifeTime < source.clip.length)
    {
      pool.Despawn(transform , source.clip.length);
    }
    else
    {
      pool.Despawn(transform , lifeTime);
    }
  }
}

//Lớp hỗ trợ effect
[System.Serializable]
public class FighterEffectItem
{

  public Transform prefab;
  //offset vị trí tọa độ 
  public Vector3 offset;
}
