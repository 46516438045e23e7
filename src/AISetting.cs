/*
 * Serializable data holder with one public integer, Level, editable in Unity inspectors.
 */
using UnityEngine;

[System.Serializable]
public class AISetting
{
    public int Level;
}
