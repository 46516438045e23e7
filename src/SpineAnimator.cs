using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using RalraLia;

/// <summary>
/// Plays Spine animations and, on each "Hit" event, picks the hit data for the current animation
/// and turns on the attack collider.
/// </summary>
public class SpineAnimator: MonoBehaviour
{

  SkeletonAnimation anim;
  GameObject attackCollider;
  BaseCharacter parent;

  #region Monobehaviour
  // Use this for initialization
  void Awake()
  {
    parent = GetComponent<BaseCharacter>();
    anim = GetComponentInChildren<SkeletonAnimation>();
    // Throws in Awake if no child named ATK_COLLIDER exists.
    attackCollider = this.transform.FindDeepChild("ATK_COLLIDER").gameObject;
  }
  void Start()
  {
    //EventListener
    anim.state.Event += HandleEvent;
    // Starting or completing any animation hides the attack collider, so it is only active between
    // a Hit event and the end of that animation.
    anim.state.Start += AnimState_Start;
    anim.state.Complete += AnimState_Complete;
  }
  #endregion

  #region SwitchSkinAndPlayAnimation gọi từ skillself
  //thay áo dựa vào skin
  public void ChangeSkin(string _name)
  {
    anim.skeleton.SetSkin(_name);
    anim.skeleton.SetSlotsToSetupPose();
  }
  //chạy animation, chỉ loop với idle_3_1
  public void Play(string _name)
  {
    // Calling Play again with the running animation does not restart it.
    if (anim.AnimationName == _name)
      return;
    // Track 0 only; every animation but idle_3_1 plays once.
    anim.state.SetAnimation(0, _name, _name == "idle_3_1");
  }
  #endregion

  // event off collider đánh
  private void AnimState_Complete(TrackEntry entry)
  {
    attackCollider.SetActive(false);
  }

  // event off collider đánh
  private void AnimState_Start(TrackEntry entry)
  {
    attackCollider.SetActive(false);
  }

  #region Animation event
  void HandleEvent(TrackEntry _entry, Spine.Event _e)
  {
    // Only events named "Hit" matter; all others are ignored.
    if (_e.Data.Name != "Hit")
       return;
    //xác đinh hitdata hit theo animation
    switch (_entry.Animation.Name)
    {
      case "Atk_Combo_0": // thường 0
        parent.SetHitDataIndex(HitDataIndexName.ATK_COMBO_1);
        break;
      case "Atk_Combo_7": //thưòng 7
        parent.SetHitDataIndex(HitDataIndexName.ATK_COMBO_2);
        break;
      case "Atk_Combo_2": // thường 2
        parent.SetHitDataIndex(HitDataIndexName.ATK_COMBO_3);
        break;
      case "Atk_Combo_3": // thường 3
        parent.SetHitDataIndex(HitDataIndexName.ATK_COMBO_4);
        break;
      case "Atk_Strong_1": // trọng lực vọt 1 bên 
        parent.SetHitDataIndex(HitDataIndexName.SUPER_ATK_1);
        break;
      case "Atk_Strong_Dash": // vọt kí tiên chân
        parent.SetHitDataIndex(HitDataIndexName.SUPER_ATK_PUSH);
        break;
      case "Atk_Combo_1": //chém combo1
      case "Atk_Combo_4": //chém combo4
      case "Atk_Combo_5"://chém combo5
        parent.SetHitDataIndex(HitDataIndexName.DASH_ATK);
        break;
      case "Counter_prepare":
        parent.SetHitDataIndex(HitDataIndexName.COUNTER_ATK);
        break;
      default:
        // An unlisted animation logs its name, yet the collider is still enabled with the previous
        // hit data index.
        Debug.LogError(_entry.Animation.Name);
        break;
    }
    //bật trigger
    attackCollider.SetActive(true);
  }
  #endregion

}
