/*
 * Tests of the native SDK managers and billing. On Android each call reaches the current activity
 * under its native method name with its arguments, a dictionary being sent as a java.util.HashMap
 * filled by put. On other platforms no call reaches the activity, and OrderPay answers only when
 * PayCheckCallBack arrives.
 */
using System.Collections.Generic;
using System.Linq;
using Obdatec;
using UnityEngine;
using Xunit;

public class SdkTests : Game
{
    static AndroidJavaObject Activity => new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

    [Fact]
    public void OnAndroidTheCallsReachTheActivityWithTheirNativeNames()
    {
        Scene.Load(storage, RuntimePlatform.Android);
        // Clearing after the load leaves only the calls made below.
        Activity.calls.Clear();

        TjManager.Instance.StartLevel("3");
        TjManager.Instance.FinishLevel("3", "120");
        TjManager.Instance.TJCustomEvent("skip", new Dictionary<string, string> { { "level", "3" } });
        ToolManager.Instance.OpenPrivacyPolicy();
        ToolManager.Instance.ShockPhone();
        Assert.Equal(0, XyxManager.Instance.GetIconCount());
        Assert.Null(XyxManager.Instance.GetIconURL(2));

        Assert.Equal(new[] { "startLevel", "finishLevel", "tJCustomEvent", "privacy", "shockPhone", "getIconCount", "getIconURL" },
            Activity.calls.Select(c => c.method));
        Assert.Equal(new object[] { "3", "120" }, Activity.calls[1].args);
        var map = (AndroidJavaObject)Activity.calls[2].args[1];
        Assert.Equal("java.util.HashMap", map.className);
        Assert.Equal(new object[] { "level", "3" }, map.calls.Single(c => c.method == "put").args);
        // GetIconURL passes the index 2 as an int.
        Assert.Equal(new object[] { 2 }, Activity.calls[6].args);
    }

    [Fact]
    public void ElsewhereTheCallsStayHome_AndBillingAnswersUnpaidUntilTheNativeSideAnswers()
    {
        Activity.calls.Clear();
        ToolManager.Instance.ShockPhone();
        TjManager.Instance.StartLevel("3");
        Assert.Empty(Activity.calls);
        Assert.Equal("", XyxManager.Instance.GetGameList());

        var answers = new List<(string, int)>();
        // Billing is not ready and nothing answers until the native side calls back.
        PayManager.Instance.OrderPay(5, (payId, result) => answers.Add((payId, result)));
        Assert.False(PayManager.Instance.IsPayReady());
        Assert.Empty(answers);

        PayManager.Instance.PayCheckCallBack("1#5");
        // "1#5" answers pay id "5" with result 1; a repeated callback adds no second answer.
        PayManager.Instance.PayCheckCallBack("1#5");
        Assert.Equal(new[] { ("5", 1) }, answers);

        // The overload with a user string answers the same way: "0#6" gives ("6", 0).
        PayManager.Instance.OrderPay(6, "user", (payId, result) => answers.Add((payId, result)));
        PayManager.Instance.PayCheckCallBack("0#6");
        Assert.Equal(("6", 0), answers[1]);
    }
}
