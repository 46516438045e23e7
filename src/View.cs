/*
 * Base class for screens: every hook is empty, both PreWalk checks return true, and WalkIn and
 * WalkOut return 0, so subclasses override only what they need.
 */
using UnityEngine;

public class View : MonoBehaviour
{

    public ViewIndex viewID;
	public Texture2D[] texturesUnloadWhenDestroy;

    public virtual void Setup(ViewParams viewParams)
    {
    }

    public virtual void Refresh() { }
    public virtual void SwitchingView() { }

    public virtual void WalkedIn()
    {
    }
    public virtual bool PreWalkOut()
    {
        return true;
    }
    public virtual bool PreWalkIn()
    {
        return true;
    }
    public virtual void WalkedOut()
    {
    }
    public virtual float WalkIn()
    {
		return 0;
    }
    public virtual float WalkOut()
    {
		return 0;
    }
}
