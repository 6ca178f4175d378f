/*
 * Lets .NET code create and call a set of COM classes. Each class carries ComImport and a CLSID
 * Guid, so using `new` on it asks COM to create the registered object. Every member is an extern
 * InternalCall whose body the runtime supplies by forwarding the call to that object, with strings
 * crossing as BSTR, Currency-marked decimals as OLE CURRENCY and DateTime as OLE DATE. No member
 * is PreserveSig, so a failing HRESULT from the object is raised as an exception instead of being
 * returned. The classes link up through returned interfaces: the search class hands back RwOP and
 * RwOPAccess objects, and both account classes hand back RwFibuKonto objects.
 */
namespace afibu
{
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0B537774-6C38-11D2-ADF1-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class RwKreditorkontenClass : afibu.IRwKreditorkonten, afibu.RwKreditorkonten
    {
        
        /// <summary>
        /// Both strings go to the COM object as BSTRs, and the returned BSTR arrives as a managed
        /// string. A get_ name with arguments is an indexed COM property getter, which C# can only
        /// call as a method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern string get_CreateKontoNummer([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string nr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// The returned interface pointer is wrapped as an RwFibuKonto, and a null pointer arrives
        /// as null, so check for null before using the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern RwFibuKonto get_SearchAndPosKonto([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// The result is a 32-bit COM integer, not a bool, so compare it numerically. The parameter
        /// name __MIDL__IRwKreditorkonten0001 is used as it stands.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern int get_ExistsFibuKonto([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string __MIDL__IRwKreditorkonten0001);
    }
    
    /// <summary>
    /// ClassInterfaceType.None exposes no class interface, so COM clients reach the object only
    /// through IRwOP and RwOP. The DispId values must match the object's own member numbering for
    /// late-bound IDispatch callers, so renumbering them breaks such calls. Most members take an
    /// int position or stage. The object decides which values are valid, and a failing HRESULT for
    /// a bad one surfaces as an exception.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("1BB5D6CA-F4AF-11D2-AEE7-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class RwOPClass : afibu.IRwOP, afibu.RwOP
    {
        
        /// <summary>
        /// The value comes back as OLE CURRENCY, a 64-bit integer scaled by 10,000, and is widened
        /// to decimal, so it never has more than four decimal places. For example, a stored 25000
        /// reads as 2.5m.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern decimal get_m_SkontoProzentSatzStufe(int __MIDL__IRwOP0000);
        
        /// <summary>
        /// vglDatum crosses as an OLE DATE, a double counting days with the time of day in the
        /// fraction. Precision finer than a millisecond and the DateTimeKind do not reach the COM
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        public virtual extern int get_m_TageUeberfaellig(System.DateTime vglDatum);
        
        /// <summary>
        /// The returned DATE becomes a DateTime with Kind Unspecified, so treat it as local or UTC
        /// only by agreement with the COM side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        public virtual extern System.DateTime get_m_MahnStufeDatumPos(int pos);
        
        /// <summary>
        /// This takes the same pos argument as get_m_MahnStufeDatumPos, but the two are separate
        /// COM calls. Reading a stage and its date is therefore not atomic if the object changes
        /// between the calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        public virtual extern int get_m_MahnStufePos(int pos);
        
        /// <summary>
        /// All eight arguments are strings marshaled as separate BSTRs in this fixed order.
        /// Swapping two of them still compiles and is not caught, so keep the order Name, branche,
        /// strasse, land, plz, ort, blz, konto.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        public virtual extern void SetCPDDaten([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string branche, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strasse, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string land, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plz, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string blz, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string konto);
        
        /// <summary>
        /// This takes a stage number like get_m_SkontoProzentSatzStufe, but returns a plain 32-bit
        /// int instead of a Currency value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        public virtual extern int get_m_SkontoTage(int stufe);
        
        /// <summary>
        /// This gives two results: the int return value and pVal2, which is filled from the
        /// object's DATE output. If the call fails it throws, and neither result should be used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        public virtual extern int get_GetZahldauer(out System.DateTime pVal2);
        
        /// <summary>
        /// This returns nothing. SetMahnStufeDatumV2 takes the same two arguments and also returns
        /// an int. The [In] marks change nothing for these by-value arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        public virtual extern void SetMahnStufeDatum([System.Runtime.InteropServices.In] int Mahnstufe, [System.Runtime.InteropServices.In] System.DateTime Mahndatum);
        
        /// <summary>
        /// lIndex is passed to the object unchanged. The result wraps whatever RwOP interface comes
        /// back, which can be a different object from this one, or null for a null pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        public virtual extern RwOP GetRingOPAt([System.Runtime.InteropServices.In] int lIndex);
        
        /// <summary>
        /// This has the same arguments as SetMahnStufeDatum, but its int result is returned
        /// directly because the COM retval becomes the C# return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        public virtual extern int SetMahnStufeDatumV2([System.Runtime.InteropServices.In] int Mahnstufe, [System.Runtime.InteropServices.In] System.DateTime Mahndatum);
    }
    
    /// <summary>
    /// Every search method returns void, so results can only be read back from this same object,
    /// through get_GetAt, get_GetOPAccessAt or enumeration. Implementing IEnumerable lets foreach
    /// walk the object through GetEnumerator.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("1BB5D6C7-F4AF-11D2-AEE7-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class RwOPSucheClass : afibu.IRwOPSuche, afibu.RwOPSuche, System.Collections.IEnumerable
    {
        
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the COM
        /// IEnumVARIANT in an IEnumerator, so each item arrives as object and needs a cast.
        /// FRestricted hides the member from type-library browsers but not from C#.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler" +
            ", CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d" +
            "50a3a")]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FRestricted)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// This takes and returns nothing, so any effect is confined to the COM object's own state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        public virtual extern void Refresh();
        
        /// <summary>
        /// kontonummer and bnr are passed in that order as BSTRs. SearchBelegNr2 has the same
        /// two-string shape under a different DispId. They are distinct COM members, so choosing
        /// one picks a different call on the object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern void SearchBelegNr([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontonummer, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bnr);
        
        /// <summary>
        /// betrag is converted to OLE CURRENCY before the call, so only four decimal places and a
        /// range of roughly ±922 trillion can cross. For example, 19.99m goes across as the integer
        /// 199900.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void SearchBetrag([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal betrag);
        
        /// <summary>
        /// The returned RwOP is wrapped, or null for a null pointer. pos is passed unchanged, and
        /// the object alone decides its valid range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern RwOP get_GetAt(int pos);
        
        /// <summary>
        /// The two dates cross as OLE DATE values in the order von, then bis. The time of day
        /// travels with them, so a bound taken from DateTime.Now differs from one at midnight on
        /// the same day.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void SearchBelegNrAndDatum([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontonummer, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bnr, System.DateTime ausziffDatumVon, System.DateTime ausziffDatumBis);
        
        /// <summary>
        /// This has the same argument shape as SearchBelegNr, but the second string is named
        /// belegnr and the DispId is 6 instead of 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern void SearchBelegNr2([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontonummer, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string belegnr);
        
        /// <summary>
        /// This takes the same pos as get_GetAt but returns a different interface, RwOPAccess. The
        /// runtime also sees the [In] mark on the by-value int as a no-op.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern RwOPAccess get_GetOPAccessAt([System.Runtime.InteropServices.In] int pos);
    }
    
    /// <summary>
    /// Each get_/set_ pair shares one DispId because both halves belong to one indexed COM
    /// property. The int argument selects which entry is read or written. Values written through
    /// the setters live in the COM object, and UpdateData is the member that takes no arguments.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("AC936EC2-8322-40D9-8828-B385ECBA262D")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class RwPersKontoDataClass : afibu.IRwPersKontoData, afibu.RwPersKontoData
    {
        
        /// <summary>
        /// nummer selects which bank account entry is read. The BSTR result arrives as a managed
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern string get_m_BankKonto(int nummer);
        
        /// <summary>
        /// This shares DispId 2 with get_m_BankKonto as the put half of the same indexed property.
        /// pVal crosses inward only, as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void set_m_BankKonto(int nummer, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// This returns a 32-bit int for the entry chosen by index, paired with
        /// set_m_Sortierschluessel under DispId 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern int get_m_Sortierschluessel(int index);
        
        /// <summary>
        /// This is the put half of DispId 5. index and pVal both pass by value into the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void set_m_Sortierschluessel(int index, [System.Runtime.InteropServices.In] int pVal);
        
        /// <summary>
        /// This takes and returns nothing, so its effect on the values set through this class
        /// happens entirely inside the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void UpdateData();
        
        /// <summary>
        /// This is the get half of DispId 20. nummer selects the phone entry and is passed
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern string get_m_Telefon([System.Runtime.InteropServices.In] int nummer);
        
        /// <summary>
        /// This is the put half of DispId 20. It uses the same nummer as get_m_Telefon, with pVal
        /// sent as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern void set_m_Telefon([System.Runtime.InteropServices.In] int nummer, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// This is the get half of DispId 33. The string is returned as stored by the COM object,
        /// and no format check happens on the managed side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern string get_m_IBAN([System.Runtime.InteropServices.In] int nummer);
        
        /// <summary>
        /// This is the put half of DispId 33. pVal crosses as a BSTR without any validation in this
        /// declaration.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern void set_m_IBAN([System.Runtime.InteropServices.In] int nummer, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// This is the get half of DispId 34, indexed by nummer like the IBAN property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        public virtual extern string get_m_SWIFT([System.Runtime.InteropServices.In] int nummer);
        
        /// <summary>
        /// This is the put half of DispId 34. It is written per nummer, just as set_m_IBAN is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        public virtual extern void set_m_SWIFT([System.Runtime.InteropServices.In] int nummer, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// Only a getter is declared for DispId 35 in this class, so from here this property can
        /// only be read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        public virtual extern string get_m_SEPAMandatReferenz_Basislastschrift([System.Runtime.InteropServices.In] int nummer);
        
        /// <summary>
        /// Only a getter is declared for DispId 36 in this class, so this value too can only be
        /// read from here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        public virtual extern string get_m_SEPAMandatReferenz_Firmenlastschrift([System.Runtime.InteropServices.In] int nummer);
        
        /// <summary>
        /// This is the get half of DispId 39. nummer selects the entry, as with the other indexed
        /// bank properties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        public virtual extern string get_m_Bankname([System.Runtime.InteropServices.In] int nummer);
        
        /// <summary>
        /// This is the put half of DispId 39. pVal is sent as a BSTR for the entry selected by
        /// nummer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        public virtual extern void set_m_Bankname([System.Runtime.InteropServices.In] int nummer, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0B53776E-6C38-11D2-ADF1-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class RwSachkontenClass : afibu.IRwSachkonten, afibu.RwSachkonten
    {
        
        /// <summary>
        /// This has the same signature as the RwKreditorkontenClass member of the same name, but
        /// DispId 6 instead of 7, because each class follows its own COM type's numbering.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern RwFibuKonto get_SearchAndPosKonto([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// The result is a 32-bit int, not a bool. The parameter name __MIDL__IRwSachkonten0001 is
        /// used as it stands.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern int get_ExistsFibuKonto([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string __MIDL__IRwSachkonten0001);
    }
    
    /// <summary>
    /// This exposes no class interface, so only IRwZahlungsSl and RwZahlungsSl are visible to COM
    /// clients.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C29D6A55-6AF1-43DA-B92F-29071A750BB1")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class RwZahlungsSlClass : afibu.IRwZahlungsSl, afibu.RwZahlungsSl
    {
        
        /// <summary>
        /// index selects the entry. Von, Bis, Folgedatum and monat are all out ints that the
        /// runtime fills from the object's outputs after the call returns. If the call fails it
        /// throws, and their values should not be used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern void GetFesterTermin([System.Runtime.InteropServices.In] int index, out int Von, out int Bis, out int Folgedatum, out int monat);
    }
}
