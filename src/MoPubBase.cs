/*
 * An empty base class for MoPubAndroid and MoPubiOS.
 */
using UnityEngine;

public class MoPubBase
{
}
