/*
 * MonoBehaviour with no members, so attaching it adds no behaviour of its own.
 */
using UnityEngine;
using DigIt;


public class SafeZone : MonoBehaviour
{
}
