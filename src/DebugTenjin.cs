/*
 * Subclass of BaseTenjin that adds no members, so it behaves as its base.
 */
using UnityEngine;

public class DebugTenjin : BaseTenjin
{
}
