/*
 * Wraps a COM class that also raises events. ComSourceInterfaces names DReweAppEvents, and
 * implementing DReweAppEvents_Event lets .NET code attach ordinary event handlers to them. The
 * interface list ends in two null characters because the attribute takes a null-separated list.
 * Several members take a string and return an int, while get_GetBInfo and get_GetBItem hand back
 * further COM interfaces.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("BDF5FC64-6AB5-11D2-ADF1-000083F3B333"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("afibu.DReweAppEvents\0\0"), ComImport]
    public partial class RwFibuWJClass : IRwFibuWJ, RwFibuWJ, DReweAppEvents_Event
    {
        /// <summary>
        /// The index has no [In] attribute, but as a by-value int it still travels only into the
        /// server.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_m_VerdichtVerbindlichkeiten(int index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern int get_IsVerdichtKonto([In, MarshalAs(UnmanagedType.BStr)] string __MIDL__IRwFibuWJ0000);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        public virtual extern int get_IsSachkonto([In, MarshalAs(UnmanagedType.BStr)] string kontoNr);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int get_IsDebitor([In, MarshalAs(UnmanagedType.BStr)] string kontoNr);
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int get_IsKreditor([In, MarshalAs(UnmanagedType.BStr)] string kontoNr);
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Refresh();
        /// <summary>
        /// isMandantSchema is in-out: the caller's value is sent, and the server's value is written
        /// back into the variable alongside the int result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1a)]
        public virtual extern int get_GetStandardBilanzSchema([In, Out] ref int isMandantSchema);
        /// <summary>
        /// The date is marshalled as an OLE Automation DATE. This DispId lies far above the small
        /// ids of the other members, and late-bound callers must use exactly this id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6002001a)]
        public virtual extern int get_IsInWJ([In] DateTime __MIDL__IRwFibuWJ0001);
        /// <summary>
        /// infoString is sent as a BSTR, and the result arrives as a COM interface wrapped as
        /// RwBilanzInfo; get_GetBItem below does the same for RwBilanzItem.
        /// </summary>
        [DispId(0x6002001b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern RwBilanzInfo get_GetBInfo([In, MarshalAs(UnmanagedType.BStr)] string infoString);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6002001c)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern RwBilanzItem get_GetBItem([In, MarshalAs(UnmanagedType.BStr)] string infoString);
        /// <summary>
        /// This is declared as a plain method rather than a get_ accessor, yet it likewise returns
        /// an int for the given string.
        /// </summary>
        [DispId(0x1b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsSteuerSchluesselValid([In, MarshalAs(UnmanagedType.BStr)] string steuerSchluessel);
    }
}
