/*
 * Caches the BaseCharacter on this object or a parent at Awake as parent.
 */
using UnityEngine;

public class HitboxArea : MonoBehaviour {

    [HideInInspector]
    public	BaseCharacter	    parent;
    void	Awake ()
	{
        parent	= GetComponentInParent<BaseCharacter>();
    }

}
