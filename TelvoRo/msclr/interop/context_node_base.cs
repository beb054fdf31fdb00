/*
 * The common base of these marshal holders, with a static _Needs_Context flag that starts true.
 */
namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;

        public context_node_base()
        {
        }
    }
}
