/*
 * View that holds references to four Unity IAP purchase buttons and a separate no-ads button,
 * assigned as serialized fields.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DigIt;

public class ShopView : ViewScript
{
    public IAPButton iapButton1;
    public IAPButton iapButton2;
    public IAPButton iapButton3;
    public IAPButton iapButton4;
    public IAPButton noAdsButton;

    public ShopView()
    {
    }
}
