/*
 * Declares a COM-imported class whose four methods each take an int and return a decimal carried
 * across the interop boundary as an OLE CURRENCY value. None has a managed body, so the runtime
 * forwards every call to the native object.
 */
namespace afibu
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("0098B1BF-E28F-4158-A444-3885AAEF4912"), ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RWKontoAuflistungClass : IRWKontoAuflistung, RWKontoAuflistung
    {
        /// <summary>
        /// CURRENCY is a 64-bit integer scaled by 10,000, so 12.34 travels as 123400 and only four
        /// decimal places survive.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Currency)]
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern decimal get_m_AB([In] int jahr);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Currency)]
        public virtual extern decimal get_m_Soll([In] int jahr);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        [return: MarshalAs(UnmanagedType.Currency)]
        public virtual extern decimal get_m_Haben([In] int jahr);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        [return: MarshalAs(UnmanagedType.Currency)]
        public virtual extern decimal get_m_Umbuchung([In] int jahr);
    }
}
