/*
 * Adds no members of its own to CachedMonoBehaviour.
 */
using UnityEngine;

public class ViewContainerObject : CachedMonoBehaviour
{
    
}
