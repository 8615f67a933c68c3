/*
 * Virtual defaults for the Xyx calls: the void calls do nothing, the string getters return an
 * empty string and GetIconCount returns 0.
 */
namespace Obdatec
{
    public abstract class XyxBase
    {
        public virtual void init()
        {
        }

        public virtual void OnIconClicked(int id)
        {
        }

        public virtual string GetIconURL(int id)
        {
            return "";
        }

        public virtual string GetGameList()
        {
            return "";
        }

        public virtual int GetIconCount()
        {
            return 0;
        }

    }
}
