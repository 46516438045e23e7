/*
 * Delegate type for a 2D raycast taking ray, distance and layer mask.
 */
using UnityEngine;

internal delegate RaycastHit2D[] RaycastFilter(Ray ray, float distance, int layerMask);
