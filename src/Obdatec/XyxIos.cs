/*
 * XyxBase subclass overriding only init, so its getters return XyxBase's empty defaults.
 */
namespace Obdatec
{
    class XyxIos : XyxBase
    {
        public override void init()
        {
        }
    }
}
