/*
 * Serializable player profile with an identifier, diamond total and fighter names.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal class PlayerProfile
{
    public string UDID;
    public int Diamond;
    public List<string> Fighter;
}
