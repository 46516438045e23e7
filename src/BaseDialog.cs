using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for dialogs shown by DialogManager. Every hook is a no-op by default.
/// </summary>
public class BaseDialog : MonoBehaviour
{
    private Transform _transform;

    /// <summary>
    /// Cached transform, set in Awake and looked up on first use if read before Awake.
    /// </summary>
    public Transform transform_
    {
        get
        {
            if (_transform == null)
            {
                _transform = transform;
            }
            return _transform;
        }
    }

    public DialogIndex dialogID;
    /// <summary>
    /// Unloaded by DialogManager after the dialog is hidden.
    /// </summary>
    public List<Texture2D> texturesUnloadWhenDestroy = new List<Texture2D>();

    void Awake()
    {
        _transform = transform;
    }

    public virtual void Setup(DialogParams p)
    {
    }

    public virtual void WalkIn()
    {
    }

    public virtual void WalkOut()
    {
    }
}
