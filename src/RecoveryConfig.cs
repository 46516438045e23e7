/*
 * Serializable recovery settings: a recovery speed, wait time and transform time.
 */
using System;

[Serializable]
public class RecoveryConfig
{
    public float recoverySpd;
    public float waitTime;
    public float tranformTime;
}
