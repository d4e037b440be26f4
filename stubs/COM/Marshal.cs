// Stand-in for the COM reference counting of SAP's DI API objects. The code releases its SAPbobsCOM objects with
// System.Runtime.InteropServices.Marshal.ReleaseComObject in finally blocks; the SAPbobsCOM stand-in's objects are
// plain managed objects, which Mono's Marshal.ReleaseComObject refuses ("Value must be a Com object"). Compiled
// into the web project (HANA_WebAPI.csproj), this class takes the place of the runtime's Marshal there (warning
// CS0436): a real COM object goes on to the runtime's ReleaseComObject, a stand-in object is let go as it is.
namespace System.Runtime.InteropServices
{
    internal static class Marshal
    {
        static readonly Type Runtime = typeof(object).Assembly.GetType("System.Runtime.InteropServices.Marshal");

        public static int ReleaseComObject(object o)
        {
            if (o == null) throw new ArgumentNullException(nameof(o));
            if (!(bool)Runtime.GetMethod("IsComObject").Invoke(null, new[] { o })) return 0;
            return (int)Runtime.GetMethod("ReleaseComObject").Invoke(null, new[] { o });
        }
    }
}
