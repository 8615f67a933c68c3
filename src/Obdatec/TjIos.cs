/*
 * TjBase subclass that overrides only init, with an empty body.
 */
namespace Obdatec
{
    class TjIos : TjBase
    {
        public override void init()
        {

        }
    }
}
