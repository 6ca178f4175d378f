/*
 * Wraps a COM object created from the class GUID on the attribute. Each extern method is
 * dispatched by the runtime to that object, so the wrapper holds no state of its own.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("36C1465A-9875-452A-8D9A-23E24EBE0930"), ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class RwBuchungClass : IRwBuchung, RwBuchung
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SeekKontierZeile([In] int pos);
        /// <summary>
        /// The waehrung string goes in by value, but bruttobetrag and the three stsl/betrag pairs
        /// are in-out, so the server may overwrite all seven. Each Currency amount keeps four
        /// decimal places: 19.5 crosses as the scaled integer 195000.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        public virtual extern void SplitBetraege([In, MarshalAs(UnmanagedType.BStr)] string waehrung, [In, Out] ref double bruttobetrag, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string stsl1, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal betrag1, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string stsl2, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal betrag2, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string stsl3, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal betrag3);
        /// <summary>
        /// This is an indexed getter keyed by nummer, and the BSTR result is converted to a managed
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x17)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_m_FreiesFeld([In] int nummer);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x19)]
        public virtual extern void Refresh();
    }
}
