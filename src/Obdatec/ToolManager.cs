/*
 * Singleton facade whose methods forward unchanged to the mInterface object held by the
 * Extend.MonoSingleton base, so the platform tool subclass does the work. Under ToolIos, which
 * keeps ToolBase's empty bodies, each call does nothing. init sets the inherited mTag to "Tool".
 */
namespace Obdatec
{
    public class ToolManager : Extend.MonoSingleton<ToolManager, ToolBase>, Extend.SingletonInterface<ToolManager>
    {
        public void init()
        {
            this.mTag = "Tool";
        }

        /// <summary>
        /// 使手机震动
        /// </summary>
        public void ShockPhone()
        {
            mInterface.ShockPhone();
        }

        /// <summary>
        /// 退出应用
        /// </summary>
        public void ApplicationExit()
        {
            mInterface.ApplicationExit();
        }

        /// <summary>
        /// 开启所有按键屏蔽
        /// </summary>
        public void SetKeyEnable()
        {
            mInterface.SetKeyEnable();
        }

        /// <summary>
        /// 原生打开隐私政策
        /// </summary>
        public void OpenPrivacyPolicy()
        {
            mInterface.OpenPrivacyPolicy();
        }
    }
}
