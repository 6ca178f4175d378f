/*
 * Declares one COM-imported method that passes an int, two dates marshalled as OLE DATE values and
 * a file name as a BSTR to the native object, returning nothing.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("D0772C74-ACF4-4858-84DF-6FCD55581034"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public class RwBuchungsabgleichClass : IRwBuchungsabgleich, RwBuchungsabgleich
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void DoAbgleich([In] int mandnr, [In] DateTime wjDatum, [In] DateTime periodeBis, [In, MarshalAs(UnmanagedType.BStr)] string fileName);
    }
}
