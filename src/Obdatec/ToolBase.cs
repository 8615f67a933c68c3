namespace Obdatec
{
    /// <summary>
    /// 工具基类
    /// </summary>
    public abstract class ToolBase
    {
        /// <summary>
        /// Every member here is an empty virtual, so a platform class that overrides nothing does
        /// nothing for that call.
        /// </summary>
        public virtual void init()
        {
        }

        /// <summary>
        /// 使手机震动
        /// </summary>
        public virtual void ShockPhone()
        {
        }

        /// <summary>
        /// 退出应用
        /// </summary>
        public virtual void ApplicationExit()
        {
        }

        /// <summary>
        /// 开启所有按键屏蔽
        /// </summary>
        public virtual void SetKeyEnable()
        {
        }

        public virtual void ShowToast(string str)
        {
        }

        /// <summary>
        /// 原生打开隐私政策
        /// </summary>
        public virtual void OpenPrivacyPolicy()
        {
        }
    }
}
