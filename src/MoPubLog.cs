/*
 * An empty class that does no logging of its own.
 */
using UnityEngine;

public class MoPubLog
{
}
