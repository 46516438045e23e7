/*
 * Mutable holder for a reward amount and a claimed flag; the properties and the Get, Set and Read
 * methods all read or write the same two private fields.
 */
using UnityEngine;

public class ClaimableReward
{
    private int _sweetPoint;
    private bool _isClaimed;

    public bool isClaimed { get => _isClaimed; set => _isClaimed = value; }
    public int number { get => _sweetPoint; set => _sweetPoint = value; }

    public void SetNumber(int value) => _sweetPoint = value;
    public bool GetClaimed() => _isClaimed;
    public int GetNumber() => _sweetPoint;
    public void SetClaimed(bool value) => _isClaimed = value;
    public int ReadNumber() => _sweetPoint;
}
