using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;

/// <summary>
/// Grows from a tenth of its size, moves forward each frame, lands up to five light hits spaced
/// more than 0.15 s apart, then a finishing hit that ends the owner's skill state.
/// </summary>
public class PowerOrb : BaseSkill
{
  //speed của viên cầu tròn
  public float moveSpeed = 1f;

  public float ScaleTime = 1f;
  //cản viên cầu khi chạm player khác hoặc nhận dame từ viên cầu khác
  private float m_speed_cut_oppenent = 0f;
  //tốc độc đẩy viên cầu của mình
  private float m_speed_change_owner_skill = 0f;
  //thời điểm hit gần nhất
  private float m_hitDelayTime = 0f;
  //check n lần hit từ 1 hit data 
  private int hit_count_ = 0;
  //hitdata đan chém tạo nên
  private HitData Hit_Count = null;
  //hitdata lần chém cuối
  private HitData Hit_Prepair_Data = null;

  //transform to của viên năng lượng
  private Transform resizeTransform;

  private bool is_can_hit_owner_ = false;
  private bool is_hit_owner_ = false;

  //viên cầu đã kết thúc
  private bool isMute = false;
  //skill đã bắt đầu
  private bool isStarted = false;

  #region BoxColider2d
  private BoxCollider2D Boxcast;
  //kiểm tra phía trước có đối thủ để đánh trúng không
  public override bool CanHitOppenent()
  {
    // The probe box is 2000 units long and starts at the orb, since its centre sits 1000 units
    // ahead along transform.right.
    Vector3 centerBoxPos = transform.position + transform.right * 1000; //vị trí tâm
    Vector2 size = new Vector2(2000, Boxcast.size.y); //size vùng detect
    RaycastHit2D[] results = Physics2D.BoxCastAll(centerBoxPos, size, transform.eulerAngles.z, Vector2.zero, .0f, targetMask);
    int lenHit = results.Length; //số hit 

    if(lenHit > 0)
    {
      for (int i = 0; i < lenHit; i++)
      {
        if (results[i].transform.Equals(transform))
         continue; //skip add bản thân

        // Other blasts and beams never count as opponents here, though CheckHit still reacts to
        // KI_BLAST.
        if (results[i].collider.CompareTag("KI_BLAST") || results[i].collider.CompareTag("KI_BEAM"))
         continue; //skip các skill khác

        HitboxArea hitbox = results[i].collider.GetComponent<HitboxArea>();
        //Check hit for Opponent
        if(hitbox != null)
        {
          return true;
        }
      }
    }
    return false;
  }
  #endregion

  void Start()
  {
    //resizeTransform = zoom in, outsize
    //tween vẽ cái vành tròn loang dần to sức mạnh bắn ra 
    resizeTransform = transform.GetChild(0);
    // Shrinks to a tenth first so the three tweens below grow back to the prefab scale, e.g. 2
    // becomes 0.2 and then tweens back to 2 over ScaleTime.
    resizeTransform.localScale = resizeTransform.localScale * .1f;
    resizeTransform.DOScaleX(resizeTransform.localScale.x * 10f, ScaleTime);
    resizeTransform.DOScaleY(resizeTransform.localScale.y * 10f, ScaleTime);
    resizeTransform.DOScaleZ(resizeTransform.localScale.z * 10f, ScaleTime);


  }
  //speed giảm khi đẩy bóng
  public override void OwnerPushSpeed(float speed)
  {
    // Pushes add up over the skill, starting from moveSpeed set in StartSkill.
    m_speed_change_owner_skill += speed;
  }

  //máy nhảy vào skill
  public override void OppenentPushSpeed(float speed)
  {
    // An opponent's push replaces the previous value instead of adding to it.
    m_speed_cut_oppenent = speed;
  }

  //lấy hit data cho các lần hit
  void MutilHitInit()
  {
    // ULTIMATE_MOVE_0 is used for the finishing hit and ULTIMATE_MOVE_1 for each light hit; both
    // must exist on the owner before CheckHit runs.
    Hit_Prepair_Data = AIOwner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_0);
    Hit_Count = AIOwner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_1);

  }

  public override void StartSkill(BaseCharacter _owner)
  {
    base.StartSkill(_owner);
    MutilHitInit();
    m_speed_change_owner_skill = moveSpeed;
    m_speed_cut_oppenent = 0f;
    m_hitDelayTime = 0f;
    hit_count_ = 0;
    isMute = false;
    is_hit_owner_ = false;
    is_can_hit_owner_ = false;
    // Boxcast is only assigned here, so CanHitOppenent and CheckHit need StartSkill to have run
    // first.
    Boxcast = GetComponent<BoxCollider2D>();
    isStarted = true;
  }

  void Update()
  {
    //dừng hàm
    if (isMute || !isStarted)
     return;
    //di chuyển viên đạn năng lượng
    move();
    // kiểm tra hit của viên đạn năng lượng
    CheckHit();
    // Past 2000 units on either axis the orb stops updating and is destroyed a second later.
    if (transform.position.x > 2000 || transform.position.x < -2000 || transform.position.y > 2000 || transform.position.y < -2000)
    {
      isMute = true;
      Destroy(gameObject, 1f);
    }
  }
  //hàm move logic viên năng lượng
  void move()
  {
    // The owner's pushed speed, starting at moveSpeed, less the opponent's push.
    transform.position += transform.right * (m_speed_change_owner_skill - m_speed_cut_oppenent) * Time.deltaTime;
  }
  //check hit boxcast xung quanh theo kích thước của mình
  void CheckHit()
  {
    Vector2 size = Boxcast.size; //size vùng detect
    RaycastHit2D[] results = Physics2D.BoxCastAll(transform.position, size, transform.eulerAngles.z, Vector2.zero, 0f, targetMask);
    int lenHit = results.Length; //số hit 

    if(lenHit > 0)
    {
      for (int i = 0; i < lenHit; i++)
      {
        //skip add bản thân
        if (results[i].transform.Equals(transform))
         continue;
        // An orb destroys any KI_BLAST it overlaps and keeps going.
        if (results[i].collider.CompareTag("KI_BLAST"))
        {
          //phá hủy viên KI_BLAST chạm vào
          results[i].collider.GetComponent<BaseSkill>().GetDestroy();
          continue;
        }
        HitboxArea hitbox = results[i].collider.GetComponent<HitboxArea>();
        //check hit enemy
        if (hitbox != null)
        {
          // hit_count_ is shared across all targets, so five light hits in total are allowed
          // before the finisher.
          if (hit_count_ < 5)
          {
            //dame mỗi hit
            if (Time.time - m_hitDelayTime > .15f)
            { 
              hit_count_ += 1;
              m_hitDelayTime = Time.time; //thiết lập timedelay cho logic hit stances
              hitbox.parent.OnGetHit(Hit_Count, results[i].point);//dame nhẹ
              var hitFx = AIOwner.effectSpam.SpawnPrefab(Hit_Count.hitFx); //tao effect 1
              hitFx.position = results[i].point;
            }
          }
          else
          {
            // Set before the finishing hit so no later frame repeats it; Update stops from the
            // next frame, and the spent orb goes a second later, as off the map.
            isMute = true;
            Destroy(gameObject, 1f);
            hitbox.parent.OnGetHit(Hit_Prepair_Data, results[i].point); //dame lần cuối
            var hitFx = AIOwner.effectSpam.SpawnPrefab(Hit_Prepair_Data.hitFx); //tao effect 1
            hitFx.position = results[i].point;
            SuperSkillReloadParam reloadParamRetreat = new SuperSkillReloadParam(true, false, false);
            AIOwner.currentState.ReloadState(reloadParamRetreat); //finish skill
            break;
          }
        }
      }
    }
  }
}
