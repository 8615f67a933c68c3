/*
 * Each override sends its method name, and the icon id where there is one, through
 * AndroidBridge.Instance.CallFun. The getters return the bridge's typed result, a string or an
 * int, as is.
 */
namespace Obdatec
{
    /// <summary>
    /// 安卓实现类
    /// </summary>
    class XyxAndroid : XyxBase
    {
        public override void init()
        {
        }

        public override void OnIconClicked(int id)
        {
            AndroidBridge.Instance.CallFun("onIconClicked", id);
        }

        public override string GetIconURL(int id)
        {
            return AndroidBridge.Instance.CallFun<string>("getIconURL", id);
        }

        public override string GetGameList()
        {
            return AndroidBridge.Instance.CallFun<string>("getGameList");
        }

        public override int GetIconCount()
        {
            return AndroidBridge.Instance.CallFun<int>("getIconCount");
        }
    }
}
