/*
 * Exposes two runtime-forwarded COM methods that read error descriptions, one for the first and
 * one for the next. Each returns a BSTR string and writes a format string and an int through out
 * parameters.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("1BB5D6CD-F4AF-11D2-AEE7-000083F3B333"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public partial class RwBuchungsImportClass : IRwBuchungsImport, RwBuchungsImport
    {
        /// <summary>
        /// Out parameters are not sent to the native side; their values come only from what it
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_FirstErrorDescription([Out, MarshalAs(UnmanagedType.BStr)] out string str_Format, out int l_SG);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_NextErrorDescription([Out, MarshalAs(UnmanagedType.BStr)] out string str_Format, out int l_SG);
    }
}
