/*
 * ToolBase subclass overriding only init, so every other tool call keeps ToolBase's empty body.
 */
namespace Obdatec
{
    class ToolIos : ToolBase
    {
        public override void init()
        {

        }
    }
}
