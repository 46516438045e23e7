/*
 * Serializable frame window; each read of delay returns a new random int from minFrame up to
 * maxFrame minus one.
 */
using System;
using UnityEngine;

[Serializable]
public class DelayAction
{
	public int minFrame;
	public int maxFrame;

    public int delay
    {
        get
        {
			return UnityEngine.Random.Range(minFrame, maxFrame);
        }
    }
}
