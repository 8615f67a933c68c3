// Stand-in for the ad SDK's base class of MoPubStaticNativeAd; ads are not rebuilt.
using UnityEngine;

public abstract class AbstractNativeAd : MonoBehaviour
{
}
