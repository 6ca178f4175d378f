/*
 * Forwards account lookups and number creation to a COM object identified by the class GUID.
 * Strings go out as BSTRs, and results come back as an int, a string or another COM interface.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("0B537771-6C38-11D2-ADF1-000083F3B333"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public partial class RwDebitorkontenClass : IRwDebitorkonten, RwDebitorkonten
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern int get_ExistsFibuKonto([In, MarshalAs(UnmanagedType.BStr)] string __MIDL__IRwDebitorkonten0001);
        /// <summary>
        /// Both nr and Name are sent to the server, which returns a string computed from them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_CreateKontoNummer([In, MarshalAs(UnmanagedType.BStr)] string nr, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// The result arrives as a COM interface pointer wrapped as RwFibuKonto, so members of the
        /// returned object are also calls into the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern RwFibuKonto get_SearchAndPosKonto([In, MarshalAs(UnmanagedType.BStr)] string kontoNr);
    }
}
