/*
 * Holds a single public reference to a BumperScript and has no behaviour of its own.
 */
using DigIt;
using UnityEngine;

public class BumperTrigger : MonoBehaviour
{
    public BumperScript bumper;
}
