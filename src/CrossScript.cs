/*
 * Adds no members, so it behaves exactly as TrapDoorScript does.
 */
using UnityEngine;

public class CrossScript : TrapDoorScript
{
}
