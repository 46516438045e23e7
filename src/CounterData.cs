/*
 * Serializable wrapper holding one integer count, so it can be serialized.
 */
using System;

[Serializable]
public class CounterData
{
    public int Count;
}
