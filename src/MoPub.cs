/*
 * An empty class that inherits MoPubAndroid without adding any members.
 */
using UnityEngine;

public class MoPub : MoPubAndroid
{
}
