/*
 * Declares managed signatures for COM interfaces so that .NET code can call COM objects through
 * runtime-callable wrappers, with no executable logic of its own. The attributes on each parameter
 * and return value choose the wire form: money amounts go as OLE CURRENCY, text as BSTR, DateTime
 * values as OLE DATE, and object references as COM interface pointers. Several members return or
 * accept interface-typed objects from the same library, so callers move from one object to the
 * next, for example from a search object to the item at a position. Because these interfaces are
 * ComImport, calls are bound by slot order and DispId, so member order, signatures and attributes
 * must keep matching the COM side.
 */
namespace afibu {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IRwFibuKonto Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("5A938D23-EE56-11D2-AED9-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public partial interface IRwFibuKonto {
        
        /// <summary>
        /// The CURRENCY return is a 64-bit integer scaled by 10,000, so the decimal that arrives
        /// carries at most four decimal places; a raw value of 1234567, for instance, becomes
        /// 123.4567.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal get_m_AB(int periodeBis);
        
        /// <summary>
        /// Uses the same CURRENCY conversion and periodeBis argument as get_m_AB, so its precision
        /// is fixed by that wire format and not by the decimal type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal get_m_SaldoSoll(int periodeBis);
        
        /// <summary>
        /// Returns CURRENCY like the two getters above it, so values from the three can be added or
        /// compared without any rounding mismatch.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal get_m_SaldoHaben(int periodeBis);
        
        /// <summary>
        /// Takes and returns nothing, so whatever it changes shows up only through later calls on
        /// this object; with default marshaling, a failing HRESULT from the COM side is thrown as a
        /// COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void Refresh();
        
        /// <summary>
        /// The BSTR result becomes a managed string, and a null BSTR arrives as null, so callers
        /// should check for null before using the text.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_FreiesFeld(int idx);
        
        /// <summary>
        /// Another periodeBis getter with a CURRENCY result, limited to four decimal places like
        /// the balance getters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal get_m_WarenUmsatz(int periodeBis);
        
        /// <summary>
        /// Both the argument and the result cross as BSTR, so a null string passed in reaches the
        /// COM side as a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_AZVDaten([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
        
        /// <summary>
        /// The uint crosses as an unsigned 32-bit value, so bit patterns above int.MaxValue keep
        /// their meaning; 0x80000000 arrives as 2147483648, not as a negative number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        void SetBuchungskreisSaldoAbfrage(uint buchungskreise);
        
        /// <summary>
        /// [In] sends the wrapper's interface pointer into the call only; how the COM side treats a
        /// null reference is not fixed by this declaration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        void SetBuchungskreis([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] RwBuchungskreisTool bukreis);
        
        /// <summary>
        /// The returned interface pointer is wrapped in a runtime-callable wrapper, and a null
        /// pointer comes back as null, so check the result before calling into it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwUnterkonto get_GetUnterkonto([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strKontoNr);
        
        /// <summary>
        /// Of this interface's members, only this one returns double rather than CURRENCY, so its
        /// result is not cut to four decimal places and can carry binary floating-point rounding.
        /// Both arguments are int, so swapping von and bis still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        double get_GetPlanzahlVonBis([System.Runtime.InteropServices.In()] int nPeriodeVon, [System.Runtime.InteropServices.In()] int nPeriodeBis);
        
        /// <summary>
        /// The DateTime is sent as an OLE DATE, a double that counts days and holds the time of day
        /// as its fraction.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        int get_m_SteuerSL(System.DateTime date);
    }
    
    /// <summary>
    /// IRwFibuWJ Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("BDF5FC63-6AB5-11D2-ADF1-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public partial interface IRwFibuWJ {
        
        /// <summary>
        /// The index goes by value and the BSTR result becomes a managed string, or null when the
        /// COM side returns a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_VerdichtVerbindlichkeiten(int index);
        
        /// <summary>
        /// The parameter name comes from the type library tooling. Renaming it does not affect
        /// positional calls, but it does change the name that C# named arguments must use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int get_IsVerdichtKonto([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string __MIDL__IRwFibuWJ0000);
        
        /// <summary>
        /// Returns int rather than bool, so the COM side's value arrives unchanged and callers have
        /// to compare the number themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        int get_IsSachkonto([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// Same shape as get_IsSachkonto: a BSTR account number goes in and a raw int comes out.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        int get_IsDebitor([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// Same int-returning shape as the two checks above, which keeps the three calls
        /// interchangeable in caller code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        int get_IsKreditor([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// A void call whose failures arrive as exceptions rather than as a return value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        void Refresh();
        
        /// <summary>
        /// ref passes the caller's variable by address: the callee reads its current value and may
        /// overwrite it, so initialise it before the call. The int return is a separate result from
        /// that second output.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        int get_GetStandardBilanzSchema(ref int isMandantSchema);
        
        /// <summary>
        /// The DateTime argument crosses as an OLE DATE. The parameter keeps its generated name,
        /// which matters only for named arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743834)]
        int get_IsInWJ(System.DateTime __MIDL__IRwFibuWJ0001);
        
        /// <summary>
        /// The BSTR key goes in and an interface pointer comes back; a null pointer arrives as
        /// null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743835)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwBilanzInfo get_GetBInfo([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string infoString);
        
        /// <summary>
        /// Same argument and null handling as get_GetBInfo, but the returned interface type is
        /// different.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743836)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwBilanzItem get_GetBItem([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string infoString);
        
        /// <summary>
        /// The key is sent in-only as a BSTR, and the int result is returned raw rather than
        /// converted to bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        int IsSteuerSchluesselValid([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string steuerSchluessel);
    }
    
    /// <summary>
    /// IRwKontenblatt Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("BA0AFD76-60F7-4C8B-B2C8-083E39D6BFF6")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public partial interface IRwKontenblatt {
        
        /// <summary>
        /// Three of the five arguments are plain ints (mandant, periodevon, periodeBis), so mixing
        /// up their order still compiles. wj crosses as an OLE DATE, and failures surface as
        /// exceptions because the call returns void.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void LoadBuchungen(int mandant, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string konto, System.DateTime wj, int periodevon, int periodeBis);
        
        /// <summary>
        /// The single BSTR argument is sent in; the call returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        void Setm_KontierzeileBelegNr2([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bnr);
        
        /// <summary>
        /// sKey is marked [In], so it is marshaled into the call only, and the BSTR result becomes
        /// a managed string or null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_KontierzInfo([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sKey);
        
        /// <summary>
        /// This takes a plain uint, while SetBuchungskreisTool below takes an interface under a
        /// separate name and DispId, so the two cannot be confused through overload resolution.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        void SetBuchungskreis(uint buchungskreis);
        
        /// <summary>
        /// Passes an interface pointer instead of the number used by SetBuchungskreis.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        void SetBuchungskreisTool([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] RwBuchungskreisTool bukreis);
        
        /// <summary>
        /// pos is an [In] int by value, and the returned interface may arrive as null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwKostVerteilung GetKostverteilungKreis1([System.Runtime.InteropServices.In()] int pos);
        
        /// <summary>
        /// Same signature as GetKostverteilungKreis1 under its own DispId, so the two calls cannot
        /// stand in for each other on the COM side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(56)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwKostVerteilung GetKostverteilungKreis2([System.Runtime.InteropServices.In()] int pos);
    }
    
    /// <summary>
    /// IRwKreditorkonten Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0B537773-6C38-11D2-ADF1-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public partial interface IRwKreditorkonten {
        
        /// <summary>
        /// Two BSTR arguments go in positionally (nr first, then Name) and one string comes back;
        /// swapping them still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_CreateKontoNummer([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string nr, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// IRwSachkonten declares a member with the same name and signature under DispId 6 rather
        /// than 7, so a call through one interface cannot be redirected to the other by DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwFibuKonto get_SearchAndPosKonto([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// Returns a raw int. IRwSachkonten has the same member under DispId 7 rather than 8 here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        int get_ExistsFibuKonto([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string __MIDL__IRwKreditorkonten0001);
    }
    
    /// <summary>
    /// IRwOP Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("1BB5D6C9-F4AF-11D2-AEE7-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IRwOP {
        
        /// <summary>
        /// The int argument goes by value, and the result is CURRENCY, limited to four decimal
        /// places.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal get_m_SkontoProzentSatzStufe(int __MIDL__IRwOP0000);
        
        /// <summary>
        /// vglDatum is sent as an OLE DATE and the result comes back as an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        int get_m_TageUeberfaellig(System.DateTime vglDatum);
        
        /// <summary>
        /// Indexed by pos and returning a DateTime, so it can be read with the same pos as
        /// get_m_MahnStufePos below.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        System.DateTime get_m_MahnStufeDatumPos(int pos);
        
        /// <summary>
        /// Takes the same pos argument as get_m_MahnStufeDatumPos, but returns an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        int get_m_MahnStufePos(int pos);
        
        /// <summary>
        /// All eight parameters are BSTR strings passed positionally, so a swapped argument
        /// compiles without warning; null strings go across as null BSTRs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        void SetCPDDaten([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string branche, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strasse, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string land, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string plz, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ort, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string blz, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string konto);
        
        /// <summary>
        /// The int stufe goes by value and the result is a raw int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        int get_m_SkontoTage(int stufe);
        
        /// <summary>
        /// out means the caller's previous value is never sent: the callee writes pVal2, and the
        /// int return is a separate result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        int get_GetZahldauer(out System.DateTime pVal2);
        
        /// <summary>
        /// A void call, so failures arrive only as exceptions. SetMahnStufeDatumV2 below takes the
        /// same arguments but also returns an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        void SetMahnStufeDatum([System.Runtime.InteropServices.In()] int Mahnstufe, [System.Runtime.InteropServices.In()] System.DateTime Mahndatum);
        
        /// <summary>
        /// lIndex is an [In] int, and the returned wrapper may be null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwOP GetRingOPAt([System.Runtime.InteropServices.In()] int lIndex);
        
        /// <summary>
        /// Same arguments as SetMahnStufeDatum, plus an int result; failing HRESULTs are still
        /// thrown, so the int is a value in addition to success or failure.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        int SetMahnStufeDatumV2([System.Runtime.InteropServices.In()] int Mahnstufe, [System.Runtime.InteropServices.In()] System.DateTime Mahndatum);
    }
    
    /// <summary>
    /// IRwOPSuche Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("1BB5D6C6-F4AF-11D2-AEE7-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IRwOPSuche : System.Collections.IEnumerable {
        
        /// <summary>
        /// The custom marshaler turns the COM enumerator into a .NET IEnumerator, so foreach works
        /// over this object, with each item typed as object. The new keyword redeclares the
        /// inherited member so that this declaration, with its marshaling attributes, is the one
        /// bound for the COM call.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(1)))]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// A void call under its own DispId, with failures surfacing as COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743810)]
        void Refresh();
        
        /// <summary>
        /// Returns nothing, so any result of the search has to be read through other members of the
        /// same object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void SearchBelegNr([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontonummer, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bnr);
        
        /// <summary>
        /// The decimal is converted to CURRENCY, which holds four decimal places, so a value such
        /// as 10.12345 cannot be carried exactly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void SearchBetrag([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal betrag);
        
        /// <summary>
        /// pos is an int by value, and a null interface pointer arrives as null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwOP get_GetAt(int pos);
        
        /// <summary>
        /// Both dates cross as OLE DATE values, von before bis, after the two BSTR arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void SearchBelegNrAndDatum([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontonummer, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bnr, System.DateTime ausziffDatumVon, System.DateTime ausziffDatumBis);
        
        /// <summary>
        /// Takes the same two BSTR arguments as SearchBelegNr, but is a separate call under DispId
        /// 6.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void SearchBelegNr2([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontonummer, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string belegnr);
        
        /// <summary>
        /// pos is [In] only, and the returned interface type differs from get_GetAt.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwOPAccess get_GetOPAccessAt([System.Runtime.InteropServices.In()] int pos);
    }
    
    /// <summary>
    /// IRwPersKontoData Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("549B0C2F-9053-4EFF-8541-15F883508924")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IRwPersKontoData {
        
        /// <summary>
        /// Shares DispId 2 with set_m_BankKonto below, so the pair reads and writes one indexed
        /// value selected by nummer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_BankKonto(int nummer);
        
        /// <summary>
        /// pVal is sent in as a BSTR for the slot selected by nummer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void set_m_BankKonto(int nummer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// Shares DispId 5 with the setter that follows; index selects the slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int get_m_Sortierschluessel(int index);
        
        /// <summary>
        /// Writes an int into the slot that get_m_Sortierschluessel reads with the same index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void set_m_Sortierschluessel(int index, [System.Runtime.InteropServices.In()] int pVal);
        
        /// <summary>
        /// A void call, so any failure surfaces as an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void UpdateData();
        
        /// <summary>
        /// Shares DispId 20 with set_m_Telefon; nummer selects the entry.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_Telefon([System.Runtime.InteropServices.In()] int nummer);
        
        /// <summary>
        /// Writes the BSTR that get_m_Telefon returns for the same nummer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        void set_m_Telefon([System.Runtime.InteropServices.In()] int nummer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// Getter half of the DispId 33 pair with set_m_IBAN.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_IBAN([System.Runtime.InteropServices.In()] int nummer);
        
        /// <summary>
        /// Setter half of the DispId 33 pair; both arguments are [In].
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        void set_m_IBAN([System.Runtime.InteropServices.In()] int nummer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// Getter half of the DispId 34 pair.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_SWIFT([System.Runtime.InteropServices.In()] int nummer);
        
        /// <summary>
        /// Setter half of the DispId 34 pair, keyed by the same nummer as the getter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        void set_m_SWIFT([System.Runtime.InteropServices.In()] int nummer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// Indexed BSTR getter; the result may be null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_SEPAMandatReferenz_Basislastschrift([System.Runtime.InteropServices.In()] int nummer);
        
        /// <summary>
        /// Same shape as the Basislastschrift getter, under its own DispId 36.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_SEPAMandatReferenz_Firmenlastschrift([System.Runtime.InteropServices.In()] int nummer);
        
        /// <summary>
        /// Getter half of the DispId 39 pair.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_m_Bankname([System.Runtime.InteropServices.In()] int nummer);
        
        /// <summary>
        /// Setter half of the DispId 39 pair; pVal is sent as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        void set_m_Bankname([System.Runtime.InteropServices.In()] int nummer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
    }
    
    /// <summary>
    /// IRwSachkonten Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0B53776D-6C38-11D2-ADF1-000083F3B333")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public partial interface IRwSachkonten {
        
        /// <summary>
        /// Same name as the IRwKreditorkonten member but a different DispId, so the two are bound
        /// independently.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RwFibuKonto get_SearchAndPosKonto([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string kontoNr);
        
        /// <summary>
        /// Returns a raw int for a BSTR argument whose name comes from the type library tooling.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        int get_ExistsFibuKonto([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string __MIDL__IRwSachkonten0001);
    }
    
    /// <summary>
    /// IRwZahlungsSl Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("89135769-ED1C-4AE8-AE44-D92F21E657D2")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    public interface IRwZahlungsSl {
        
        /// <summary>
        /// All four out ints are written by the callee, so the caller's variables need no initial
        /// value and their old contents are not sent; index is [In] only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void GetFesterTermin([System.Runtime.InteropServices.In()] int index, out int Von, out int Bis, out int Folgedatum, out int monat);
    }
}
