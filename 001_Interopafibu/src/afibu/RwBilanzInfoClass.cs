/*
 * Wraps a native COM object through runtime-forwarded methods. LoadBilanz sends the selection
 * parameters, and the first and next position methods write position numbers into ref arguments.
 * GetPos, GetPos5Jahre and get_m_Bereich then read data for a given position. The class declares
 * no fields, so nothing is kept on the managed side between calls.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the CLSID used when the class is instantiated. ClassInterfaceType.None generates
    /// no class interface, so members are reached through the implemented interfaces.
    /// </summary>
    [Guid("0B537765-6C38-11D2-ADF1-000083F3B333"), ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RwBilanzInfoClass : IRwBilanzInfo, RwBilanzInfo
    {
        /// <summary>
        /// DateTime is marshalled as an OLE DATE and short as a 16-bit integer, and all arguments
        /// are input only.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LoadBilanz([In] int mandant, [In] int mandantSchema, [In] int bilanzSchema, [In] DateTime wjDatum, [In] int periodeBis, [In] short bilanzArt, [In] int anzahlJahre, [In] int konsolidierung, [In] int Auswertungskreis);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void ReloadAll();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetFirstBilanzPosition([In, Out] ref int pos, [In] int jahreZuBeachten);
        /// <summary>
        /// Takes the current position by value and writes the following one into nextpos; because
        /// nextpos is [In, Out], the value the caller passes is sent in as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void GetNextBilanzPosition([In] int curPos, [In, Out] ref int nextpos, [In] int jahreZuBeachten);
        /// <summary>
        /// Each string and decimal is [In, Out], so the caller's values go to the native side and
        /// may be replaced on return; the decimals are passed as CURRENCY.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetPos([In] int bpos, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string format, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string gliederung, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string bezeichnung, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal wert, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal vjwert);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetPos5Jahre([In] int bpos, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string format, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string gliederung, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string bezeichnung, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal wert, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal wert1, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal wert2, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal wert3, [In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal wert4);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_m_Bereich([In] int bilanzPosition);
    }
}
