/*
 * Declares the managed COM interop surface for a project object and its progress events.
 * AddFibuProjectImpClass is a COM-creatable class. The runtime forwards its extern members to the
 * COM object through IAddFibuProjectImp, matching them by DispId. Progress flows the other way:
 * the COM side calls NotifyProgress on the DReweAppEvents dispinterface, and
 * DReweAppEvents_SinkHelper relays each call to the delegate it holds.
 */
namespace afibu
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so COM sees the
    /// sink only through DReweAppEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class DReweAppEvents_SinkHelper : DReweAppEvents
    {
        
        /// <summary>
        /// May hold a multicast delegate, in which case every combined handler runs on each
        /// notification.
        /// </summary>
        public DReweAppEvents_NotifyProgressEventHandler m_NotifyProgressDelegate;
        
        /// <summary>
        /// Starts at zero and is not changed inside this class; it is public so the code that
        /// connects the sink can store a value in it.
        /// </summary>
        public int m_dwCookie;
        
        public void NotifyProgress(string text, int percent)
        {
            // With no delegate set, the notification is dropped, so progress sent before a handler
            // is attached is lost.
            if ((this.m_NotifyProgressDelegate != null))
            {
                this.m_NotifyProgressDelegate(text, percent);
                return;
            }
        }
        
        internal DReweAppEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_NotifyProgressDelegate = null;
        }
    }
    
    [ComImport()]
    [Guid("75E42BA0-697E-11D2-ADED-000083F3B333")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public partial interface IAddFibuProjectImp
    {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Attach([MarshalAs(UnmanagedType.Interface)] IAddProject __MIDL__IAddFibuProjectImp0000);
        
        /// <summary>
        /// SpecialName with the get_ prefix exposes this as a parameterized property getter keyed
        /// by a DateTime, returning an RwFibuWJ interface.
        /// </summary>
        [DispId(3)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        RwFibuWJ get_GetWJDate(System.DateTime __MIDL__IAddFibuProjectImp0001);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockProject(int exklusive);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnLockProject(int exklusive, int deep);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AttachMandantenNr(int mnr);
        
        [DispId(9)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        RwFibuWJ get_SearchFibuWJ(int monat, int jahr);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RefreshFibuObjects();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RefreshFibuObjectsComplete();
    }
    
    [ComImport()]
    [Guid("75E42BA1-697E-11D2-ADED-000083F3B333")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class AddFibuProjectImpClass : IAddFibuProjectImp, AddFibuProjectImp
    {
        
        /// <summary>
        /// These members have no managed body; InternalCall makes the runtime dispatch each call to
        /// the wrapped COM object.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Attach([MarshalAs(UnmanagedType.Interface)] IAddProject __MIDL__IAddFibuProjectImp0000);
        
        [DispId(3)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern RwFibuWJ get_GetWJDate(System.DateTime __MIDL__IAddFibuProjectImp0001);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void LockProject(int exklusive);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UnLockProject(int exklusive, int deep);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AttachMandantenNr(int mnr);
        
        [DispId(9)]
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern RwFibuWJ get_SearchFibuWJ(int monat, int jahr);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RefreshFibuObjects();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RefreshFibuObjectsComplete();
    }
    
    /// <summary>
    /// ComVisible(false) keeps this delegate out of COM; it is only the managed handler type that
    /// the sink helper invokes.
    /// </summary>
    [ComVisible(false)]
    public delegate void DReweAppEvents_NotifyProgressEventHandler([In(), MarshalAs(UnmanagedType.BStr)] string text, [In()] int percent);
    
    /// <summary>
    /// The COM source calls these members through IDispatch by DispId, so DispId 1 must stay in
    /// step with the event source.
    /// </summary>
    [ComImport()]
    [Guid("5E9AB180-FE24-11D2-AEFB-000083F3B333")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface DReweAppEvents
    {
        
        /// <summary>
        /// BStr marshaling turns the COM string into a managed string before any handler sees it.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyProgress([In(), MarshalAs(UnmanagedType.BStr)] string text, [In()] int percent);
    }
}
