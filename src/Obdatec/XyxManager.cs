/*
 * Singleton facade that forwards each icon and game-list call, with the id unchanged, to the
 * mInterface object from the Extend.MonoSingleton base and returns its result; init sets mTag to
 * "Xyx".
 */
namespace Obdatec
{
    public class XyxManager : Extend.MonoSingleton<XyxManager, XyxBase>, Extend.SingletonInterface<XyxManager>
    {
        public void init()
        {
            this.mTag = "Xyx";
        }

        public void OnIconClicked(int id)
        {
            mInterface.OnIconClicked(id);
        }

        public string GetIconURL(int id)
        {
            return mInterface.GetIconURL(id);
        }

        public string GetGameList()
        {
            return mInterface.GetGameList();
        }

        public int GetIconCount()
        {
            return mInterface.GetIconCount();
        }
    }
}
