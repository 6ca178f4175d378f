/*
 * Exposes a COM class by its GUID, and both methods run in the server. get_IsInPeriode takes monat
 * and jahr as plain ints and answers with an int rather than a bool.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("0B53777D-6C38-11D2-ADF1-000083F3B333"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public partial class RwBuchungsstapelClass : IRwBuchungsstapel, RwBuchungsstapel
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern int get_IsInPeriode([In] int monat, [In] int jahr);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Refresh();
    }
}
