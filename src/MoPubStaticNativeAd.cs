/*
 * Adds no members to what AbstractNativeAd provides.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoPubStaticNativeAd : AbstractNativeAd
{
}
