/*
 * A View that adds nothing to its View base.
 */
using UnityEngine;

public class EmptyView : View
{
}
