/*
 * Creates a SolidEdgeAddin wrapper from the given add-in object.
 */
namespace VALRETIA.AddIn
{
    class MyAddin : SolidEdgeAddin
    {

        public MyAddin(SolidEdgeFramework_VALRETIA.AddIn SEAddin)
            : base(SEAddin)
        {

        }

    }
}
