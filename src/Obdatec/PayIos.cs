/*
 * Subclass of PayBase whose only override, init, does nothing.
 */
namespace Obdatec
{
    class PayIos : PayBase
    {
        public override void init()
        {

        }

    }
}
