/*
 * Adds a transform_ property that looks up the Transform component once and returns the cached
 * reference afterwards.
 */
using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
    private Transform _transform = null;

    public Transform transform_
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }
}
