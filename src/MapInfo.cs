/*
 * Holds a map's left, right, sky and ground values and each fighter's spawn point.
 */
using UnityEngine;

public class MapInfo : MonoBehaviour {

	public float left;
	public float right;
	public float sky;
	public float ground;
	public Transform p2SpawmPoint;
	public Transform p1SpawmPoint;
}
