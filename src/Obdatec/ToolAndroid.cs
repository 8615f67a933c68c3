/*
 * Each override sends a fixed method name, plus the text for ShowToast, through
 * AndroidBridge.Instance.CallFun and returns nothing; init does nothing.
 */
namespace Obdatec
{
    /// <summary>
    /// 安卓工具实现类
    /// </summary>
    class ToolAndroid : ToolBase
    {
        public override void init()
        {
        }

        /// <summary>
        /// 使手机震动
        /// </summary>
        public override void ShockPhone()
        {
            AndroidBridge.Instance.CallFun("shockPhone");
        }

        /// <summary>
        /// 退出应用
        /// </summary>
        public override void ApplicationExit()
        {
            AndroidBridge.Instance.CallFun("applicationExit");
        }

        /// <summary>
        /// 开启所有按键屏蔽
        /// </summary>
        public override void SetKeyEnable()
        {
            AndroidBridge.Instance.CallFun("setKeyEnable");
        }

        public override void ShowToast(string str)
        {
            AndroidBridge.Instance.CallFun("showToast", str);
        }

        /// <summary>
        /// 原生打开隐私政策
        /// </summary>
        public override void OpenPrivacyPolicy()
        {
            // The bridge name here is privacy, unlike the other calls, whose bridge names match
            // their C# method names.
            AndroidBridge.Instance.CallFun("privacy");
        }
    }
}
