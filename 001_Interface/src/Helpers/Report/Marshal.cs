/*
 * Releases the Office objects the report builders hold, the way System.Runtime.InteropServices
 * does, but only when they are COM objects: the Office stand-ins (stubs/Office.Interop.*) hand out
 * plain objects, which the framework's ReleaseComObject rejects with an ArgumentException. Inside
 * Interface.Helpers.Report the name Marshal means this class.
 */
namespace Interface.Helpers.Report
{
    internal static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            return System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
        }
    }
}
