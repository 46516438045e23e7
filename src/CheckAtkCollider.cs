/*
 * Detects the first opponent overlapping this object's box, each time it is enabled. Every frame
 * it casts a zero-distance box matching the collider's local size and the transform's z rotation
 * against opMask. The first hit reports its point to the parent BaseCharacter and latches _hasAtk.
 * OnEnable clears the latch, so a single enable produces at most one report.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CheckAtkCollider : MonoBehaviour
{
	private BaseCharacter _baseCharacter;
	private BoxCollider2D _boxCollider2D;
	private Transform _transform;
	/// <summary>
	/// Cleared only in OnEnable; once set, later overlaps are ignored until re-enabled.
	/// </summary>
	private bool _hasAtk;

	public LayerMask opMask;

	private void Awake()
	{
		_baseCharacter = GetComponentInParent<BaseCharacter>();
		_boxCollider2D = GetComponent<BoxCollider2D>();
		_transform = transform;
	}

	private void OnEnable()
	{
		_hasAtk = false;
	}

	private void Update()
	{
		MyUpdate();
	}
	
	
	private void MyUpdate()
	{
		if (_hasAtk)
			return;

		var origin = _transform.position;
		Vector2 size = _boxCollider2D.size;
		var angles = _transform.eulerAngles;
		// A zero-length cast in the zero direction tests only the current overlap, not a sweep.
		RaycastHit2D hit = Physics2D.BoxCast(origin, size, angles.z, Vector2.zero, 0f, opMask);

		if (hit != false && hit.collider != null)
		{
			_baseCharacter.hitOpponent(hit.point);
			_hasAtk = true;
		}
	}
}
