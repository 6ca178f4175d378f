/*
 * LoadBuchungen takes a mandant number, a konto string, a wj date and a periodevon to periodeBis
 * range. The other members read or set values on the same COM object, which holds whatever state
 * the calls produce. Buchungskreis settings can be given either as a number or as a tool
 * interface.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("4732F80D-4C21-45EF-982F-FC56376C73E3"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public partial class RwKontenblattClass : IRwKontenblatt, RwKontenblatt
    {
        /// <summary>
        /// Only konto carries an explicit MarshalAs. The ints pass by value, and the DateTime is
        /// marshalled as an OLE Automation DATE.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LoadBuchungen(int mandant, [In, MarshalAs(UnmanagedType.BStr)] string konto, DateTime wj, int periodevon, int periodeBis);
        [DispId(0x2a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Setm_KontierzeileBelegNr2([In, MarshalAs(UnmanagedType.BStr)] string bnr);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2f)]
        public virtual extern string get_KontierzInfo([In, MarshalAs(UnmanagedType.BStr)] string sKey);
        /// <summary>
        /// There are two ways to set the Buchungskreis: this one takes an unsigned 32-bit value,
        /// while SetBuchungskreisTool takes a RwBuchungskreisTool interface.
        /// </summary>
        [DispId(0x30), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetBuchungskreis([In] uint buchungskreis);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x31)]
        public virtual extern void SetBuchungskreisTool([In, MarshalAs(UnmanagedType.Interface)] RwBuchungskreisTool bukreis);
        /// <summary>
        /// Both GetKostverteilung methods take an int pos and return a COM interface wrapped as
        /// RwKostVerteilung; they differ only in name and DispId.
        /// </summary>
        [DispId(0x37), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern RwKostVerteilung GetKostverteilungKreis1([In] int pos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x38)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern RwKostVerteilung GetKostverteilungKreis2([In] int pos);
    }
}
