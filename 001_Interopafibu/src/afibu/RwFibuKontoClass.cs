/*
 * Wraps a COM class whose getters mostly take a period bound and return COM Currency values.
 * Others return strings, a double, an int or another interface. Two setters pass a Buchungskreis
 * selection to the server, either as an unsigned number or as a tool object. Every member runs
 * inside the COM object.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("5A938D24-EE56-11D2-AED9-000083F3B333"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public partial class RwFibuKontoClass : IRwFibuKonto, RwFibuKonto
    {
        /// <summary>
        /// A Currency value is a 64-bit integer scaled by 10000, so the returned decimal has at
        /// most four decimal places; a raw 125000 arrives as 12.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        [return: MarshalAs(UnmanagedType.Currency)]
        public virtual extern decimal get_m_AB([In] int periodeBis);
        /// <summary>
        /// This takes the same periodeBis bound as get_m_AB. get_m_SaldoSoll and get_m_SaldoHaben
        /// are separate calls, so reading both needs two calls into the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        [return: MarshalAs(UnmanagedType.Currency)]
        public virtual extern decimal get_m_SaldoSoll([In] int periodeBis);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        [return: MarshalAs(UnmanagedType.Currency)]
        public virtual extern decimal get_m_SaldoHaben([In] int periodeBis);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Refresh();
        /// <summary>
        /// Unlike the Currency getters around it, this indexed getter returns a BSTR converted to a
        /// managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_m_FreiesFeld([In] int idx);
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        public virtual extern decimal get_m_WarenUmsatz([In] int periodeBis);
        /// <summary>
        /// Both the argument and the result cross as BSTRs, and the server decides what data means.
        /// </summary>
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_m_AZVDaten([In, MarshalAs(UnmanagedType.BStr)] string data);
        /// <summary>
        /// The selection is passed as an unsigned 32-bit value, whereas SetBuchungskreis below
        /// passes a RwBuchungskreisTool interface instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1c)]
        public virtual extern void SetBuchungskreisSaldoAbfrage([In] uint buchungskreise);
        /// <summary>
        /// The tool is handed over as a COM interface pointer, so the server works with the same
        /// object the caller holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1d)]
        public virtual extern void SetBuchungskreis([In, MarshalAs(UnmanagedType.Interface)] RwBuchungskreisTool bukreis);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x27)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern RwUnterkonto get_GetUnterkonto([In, MarshalAs(UnmanagedType.BStr)] string strKontoNr);
        /// <summary>
        /// This returns a double rather than Currency, so the value is not limited to four decimal
        /// places.
        /// </summary>
        [DispId(0x2b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern double get_GetPlanzahlVonBis([In] int nPeriodeVon, [In] int nPeriodeBis);
        /// <summary>
        /// The date crosses as an OLE Automation DATE, and the answer comes back as an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2c)]
        public virtual extern int get_m_SteuerSL([In] DateTime date);
    }
}
