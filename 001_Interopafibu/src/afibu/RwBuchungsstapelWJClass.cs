/*
 * Binds to a COM class that adds, deletes and filters entries identified by a date plus a name.
 * Every call runs in the COM server, so any effect of the filter calls lives in that object and
 * not here.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("0B537780-6C38-11D2-ADF1-000083F3B333"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public partial class RwBuchungsstapelWJClass : IRwBuchungsstapelWJ, RwBuchungsstapelWJ
    {
        /// <summary>
        /// The DateTime is marshalled as an OLE Automation DATE and stapelname as a BSTR, and the
        /// same pair identifies the entry in both delete methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void AddBuchungsstapel([In] DateTime buchungsdatum, [In, MarshalAs(UnmanagedType.BStr)] string stapelname);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void DeleteBuchungsstapel([In] DateTime buchungsdatum, [In, MarshalAs(UnmanagedType.BStr)] string stapelname);
        /// <summary>
        /// Unlike DeleteBuchungsstapel, this variant returns an int and takes two extra int
        /// arguments, forceOPLoeschen and undoZahlstatus, whose meaning the server defines.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern int DeleteBuchungsstapelEx([In] DateTime buchungsdatum, [In, MarshalAs(UnmanagedType.BStr)] string stapelname, [In] int forceOPLoeschen, [In] int undoZahlstatus);
        /// <summary>
        /// The three SetFilterOn methods take no arguments and return nothing, so their effect can
        /// only be observed through later calls on the same object.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFilterOnJournalisierteStapel();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFilterOnOffeneBuchStapel();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void SetFilterOnAlleBuchStapel();
    }
}
