/*
 * Declares a COM-imported class with one runtime-forwarded method that sends an int and a byte to
 * the native object, the byte marshalled as an unsigned 8-bit value.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("EB7EFACE-4BD0-49F8-BB5B-93B30BF6DA76"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public class RwBuchungskreisToolClass : IRwBuchungskreisTool, RwBuchungskreisTool
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetBuchungskreis([In] int bukreis, [In] byte check);
    }
}
