/*
 * Moves a fighter inside rectangular map bounds read from the MapInfo on the object tagged "MAP",
 * and tracks which bounds it touches. move and moveATK clip a requested displacement so the BODY
 * box stays within the left, right, ground and sky limits, apply it, and derive velocity. moveATK
 * also shortens the step along its direction so the body stops at an EnemyMask collider. Each
 * Update rebuilds collisionState from colliderSize against the same bounds and toggles the SHADOW
 * child with groundedness.
 */
using UnityEngine;

public class FighterMoveController2D : MonoBehaviour
{
	/// <summary>
	/// Edge flags are rebuilt every frame; wasGroundedLastFrame is preserved by reset so the
	/// landing transition can be detected.
	/// </summary>
	public class CharacterCollisionState2D
	{
		public bool right;
		public bool left;
		public bool above;
		public bool below;
		public bool becameGroundedThisFrame;
		public bool wasGroundedLastFrame;

		public bool hasCollision()
		{
			return below || right || left || above;
		}

		public void reset()
		{
			right = left = above = below = becameGroundedThisFrame = false;
		}
	}

	public LayerMask EnemyMask;

	/// <summary>
	/// 該座標決定角色是否站在地板上
	/// </summary>
	private MapInfo _mapInfo;
	/// <summary>
	/// 碰撞檢測範圍線
	/// </summary>
	public Vector2 colliderSize;
	private BoxCollider2D _boxCollider2D;

	private Transform _bodyShadow;

	private Transform _transform;

	[System.NonSerialized]
	[HideInInspector]
	public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();
	[System.NonSerialized]
	[HideInInspector]
	public Vector2 velocity;

	public bool isGrounded { get { return collisionState.below; } }
	public bool becameGroundedThisFrame { get { return collisionState.becameGroundedThisFrame; } }
	public bool wasGroundedLastFrame { get { return collisionState.wasGroundedLastFrame; } }
	public bool hitWall { get { return collisionState.left ||collisionState.right; } }
	public bool hitSky { get { return collisionState.above; } }

	private void Awake ()
	{
		_transform = transform;

		_mapInfo = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();
		// Requires children named BODY (with a BoxCollider2D); SHADOW under BODY is optional.
		_boxCollider2D = _transform.Find("BODY").GetComponent<BoxCollider2D>();
		_bodyShadow = _boxCollider2D.transform.Find("SHADOW");
	}

	private void Update()
	{
		// Must be captured before reset clears below, otherwise the landing transition could never
		// be seen.
		collisionState.wasGroundedLastFrame = collisionState.below;
		collisionState.reset();
		CheckMapCollider();

		if (!collisionState.wasGroundedLastFrame && collisionState.below)
			collisionState.becameGroundedThisFrame = true;

		if (_bodyShadow != null)
		{
			_bodyShadow.gameObject.SetActive(isGrounded);
			// Forces the shadow's world orientation back to the x axis whatever the parent's
			// rotation.
			_bodyShadow.right = Vector3.right;
		}
	}

	//大絕被解凍位移的方式
	public Vector2 CalDashPosition(Vector2 opPos)
	{
		//產生隨機方向量
		var dir = new Vector2(Random.Range(-1.0f, 1.0f),Random.Range(-1.0f, 1.0f));
		// Returns only the random offset, of length 20, or zero if both random components are
		// zero.
		dir = dir.normalized;
		dir *= 20;
		opPos += dir;
		
		return dir;
	}

    /// <summary>
    /// Distance within which an edge counts as touched; a negative gap from penetration also
    /// counts.
    /// </summary>
    const float AFK_THRESHOLD = 2.0f;
	public void move(Vector2 deltaMovement)
    {
		//計算不超出地圖界線
		if (deltaMovement.x != 0)
			LimitWidth(ref deltaMovement);
		if (deltaMovement.y != 0)
			LimitHeight(ref deltaMovement);

		_transform.position += (Vector3)deltaMovement;

		// With deltaTime zero, as when paused, velocity keeps its previous value instead of
		// dividing by zero.
		if (Time.deltaTime > 0.0f)
			velocity = deltaMovement / Time.deltaTime;

    }

	/// <summary>
	/// 限制對戰地圖的寬度
	/// </summary>
	/// <param name="deltaMovement"></param>
	private void LimitWidth(ref Vector2 deltaMovement)
    {
		// Example: x at 10, half-width 1, right bound 12, delta 3; the right edge is 11, and 11 +
		// 3 exceeds 12, so delta becomes 1.
		Vector2 colliderExtend = _boxCollider2D.size / 2.0f;

		var isMovePos = deltaMovement.x > 0;

		if (isMovePos)
        {
			var rightPos = _transform.position.x + colliderExtend.x;
			if (rightPos + deltaMovement.x > _mapInfo.right)
				deltaMovement.x = _mapInfo.right - rightPos;
        }
		else
        {
			var leftPos = _transform.position.x - colliderExtend.x;
			if (leftPos + deltaMovement.x < _mapInfo.left)
				deltaMovement.x = _mapInfo.left - leftPos;
        }
    }

	/// <summary>
	/// 限制角色位置
	/// </summary>
	/// <param name="deltaMovement"></param>
	private void LimitHeight(ref Vector2 deltaMovement)
    {
		Vector2 colliderExtend = _boxCollider2D.size / 2.0f;

		var isMovePos = deltaMovement.y > 0;

		if (isMovePos)
		{
			var topPos = _transform.position.y + colliderExtend.y;
			if (topPos + deltaMovement.y > _mapInfo.sky)
				deltaMovement.y = _mapInfo.sky - topPos;
		}
		else
		{
			var bottomPos = _transform.position.y - colliderExtend.y;
			// A downward step past the ground is cut to land the bottom edge on ground exactly.
			if (bottomPos + deltaMovement.y < _mapInfo.ground)
				deltaMovement.y = _mapInfo.ground - bottomPos;
		}
	}

	public void CheckMapCollider()
	{
		Vector2 colliderExtend = colliderSize / 2.0f;

		//碰撞到地板
		if ((_transform.position.y - colliderExtend.y - _mapInfo.ground) < AFK_THRESHOLD)
		{
			collisionState.below = true;
		}

		//碰撞到天空
		if ((_mapInfo.sky - (_transform.position.y + colliderExtend.y)) < AFK_THRESHOLD)
		{
			collisionState.above = true;
		}

		//碰撞到左邊
		if ((_transform.position.x - colliderExtend.x - _mapInfo.left) < AFK_THRESHOLD)
		{
			collisionState.left = true;
		}

		//碰撞到右邊
		if ((_mapInfo.right - (_transform.position.x + colliderExtend.x)) < AFK_THRESHOLD)
		{
			collisionState.right = true;
		}
	}

	public void moveATK(Vector2 deltaMovement)
	{
		//計算不超出地圖界線
		if (deltaMovement.x != 0)
			LimitWidth(ref deltaMovement);
		if (deltaMovement.y != 0)
			LimitHeight(ref deltaMovement);
		// Runs after clipping, so the ray length uses the already clipped step.
		if (deltaMovement.x != 0 || deltaMovement.y != 0)
			CheckATKIntoOP(ref deltaMovement);
		
		_transform.position += (Vector3)deltaMovement;

		if (Time.deltaTime > 0.0f)
			velocity = deltaMovement / Time.deltaTime;
	}

	private void CheckATKIntoOP(ref Vector2 AtkVelocity)
	{
		Vector2 pos = _transform.position;

		// Example: step length 4, half-width 1, ray length 5; an enemy hit 3 away gives mag (3 -
		// 1) / 4 = 0.5, halving the step so the edge stops at the enemy.
		var dis = Mathf.Sqrt(AtkVelocity.sqrMagnitude);
		var atkSize = _boxCollider2D.size.x / 2.0f;
		var length = dis + atkSize;
		var hit = Physics2D.Raycast(pos, AtkVelocity, length, EnemyMask);
		if (hit != false)
		{
			float fix = Vector2.Distance(pos, hit.point);
			if (fix > atkSize)
			{
				var fixDis = fix - atkSize;
				var mag = fixDis / dis;

				AtkVelocity.x *= mag;
				AtkVelocity.y *= mag;
			}
			else
			{
				// The hit lies within half a body width, so the fighter does not move at all.
				AtkVelocity = Vector2.zero;
			}
		}
	}
}
