/*
 * Declares no members of its own and inherits everything from View.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleView : View
{
}
