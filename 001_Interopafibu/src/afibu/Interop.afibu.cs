/*
 * Declares managed views of COM interfaces from an accounting component so .NET code can call into
 * it. Each interface is bound to its COM counterpart by the Guid in its ComImport attribute.
 * Members have no managed body: InternalCall lets the runtime route each call to the COM object.
 * Strings cross as BSTRs, money amounts as OLE CURRENCY and DateTime values as OLE dates. The
 * address collection hands out single address objects by position, and the balance-sheet interface
 * pairs a load call with calls that step through positions and read each one. No member uses
 * PreserveSig, so a failing HRESULT from the COM side is raised as a managed exception instead of
 * being returned.
 */
namespace afibu
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// With no InterfaceType attribute, COM interop treats the interface as dual, so early-bound
	/// calls use vtable slots in declaration order; inserting, removing or reordering members
	/// shifts every later slot and calls the wrong native method.
	/// </summary>
	[ComImport, Guid("934E6095-A66B-42CB-9DEE-7BF6CCF6416B")]
	[TypeLibType((short)4288)]
	public interface IAddZusatzAdresse
	{
		/// <summary>
		/// Every property here has only a getter, so managed code can read these values but cannot
		/// write them through this interface; the DispId is repeated on the accessor to match the
		/// property.
		/// </summary>
		[DispId(1)]
		string Typ
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(2)]
		string Name
		{
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(3)]
		string Kurzname
		{
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(4)]
		string Name2
		{
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(5)]
		string Name3
		{
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Returns four address parts in one call through out parameters; the marshaler turns each
		/// returned BSTR into a managed string and frees the native copy, and a null BSTR arrives
		/// as null.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Adresse([MarshalAs(UnmanagedType.BStr)] out string strasse, [MarshalAs(UnmanagedType.BStr)] out string land, [MarshalAs(UnmanagedType.BStr)] out string plz, [MarshalAs(UnmanagedType.BStr)] out string ort);

		[DispId(7)]
		string Ansprechpartner
		{
			[DispId(7)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(8)]
		string Telefon1
		{
			[DispId(8)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(9)]
		string Telefon2
		{
			[DispId(9)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(10)]
		string Mobil
		{
			[DispId(10)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(11)]
		string Fax
		{
			[DispId(11)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(12)]
		string Mail
		{
			[DispId(12)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(13)]
		string Web
		{
			[DispId(13)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(14)]
		string USTID
		{
			[DispId(14)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Bank details come back as two out BSTRs in the same way as Adresse, so both values must
		/// be read from the out variables after the call.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Bankdaten([MarshalAs(UnmanagedType.BStr)] out string blz, [MarshalAs(UnmanagedType.BStr)] out string konto);

		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Postfach([MarshalAs(UnmanagedType.BStr)] out string Postfach, [MarshalAs(UnmanagedType.BStr)] out string plzPostfach);

		[DispId(17)]
		string PLZGrossempf
		{
			[DispId(17)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(18)]
		string Titel
		{
			[DispId(18)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(19)]
		string AkadGrad
		{
			[DispId(19)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(20)]
		string Geburtstag
		{
			[DispId(20)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(21)]
		string Anrede
		{
			[DispId(21)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(22)]
		string Briefanrede
		{
			[DispId(22)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(23)]
		string Grussformel
		{
			[DispId(23)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(24)]
		string Versandzusatz
		{
			[DispId(24)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(25)]
		string Zustellzusatz
		{
			[DispId(25)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	/// <summary>
	/// Read-only collection: Count gives the number of entries, and the indexer returns each entry
	/// as a COM interface pointer wrapped in a runtime callable wrapper typed as IAddZusatzAdresse.
	/// </summary>
	[ComImport, Guid("CC12C96B-A021-47B7-96A6-83B37AD21FCB")]
	[TypeLibType((short)4288)]
	public interface IAddZusatzAdressen
	{
		[DispId(1)]
		int Count
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The position is marked [In], so it is only passed to the COM side and never copied back.
		/// </summary>
		[DispId(2)]
		IAddZusatzAdresse this[[In] int pos]
		{
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	[ComImport, Guid("3E27DCAB-04C8-4B32-BEFE-BAB17E4380C1")]
	[TypeLibType((short)4160)]
	public interface IRWKontoAuflistung
	{
		/// <summary>
		/// Year-keyed amounts are exposed as get_ methods because C# cannot declare named
		/// properties that take arguments. The Currency return is a 64-bit integer scaled by
		/// 10,000, so it carries exactly four decimal places: 1234.5678 crosses as 12345678.
		/// </summary>
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.Currency)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		decimal get_m_AB(int jahr);

		[DispId(6)]
		[return: MarshalAs(UnmanagedType.Currency)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		decimal get_m_Soll(int jahr);

		[DispId(7)]
		[return: MarshalAs(UnmanagedType.Currency)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		decimal get_m_Haben(int jahr);

		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Currency)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		decimal get_m_Umbuchung(int jahr);
	}

	[ComImport, Guid("0B537764-6C38-11D2-ADF1-000083F3B333")]
	[TypeLibType((short)4160)]
	public interface IRwBilanzInfo
	{
		/// <summary>
		/// Each argument is passed by value; wjDatum is converted to an OLE date, and bilanzArt
		/// crosses as a 16-bit integer while the other numbers are 32-bit.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LoadBilanz(int mandant, int mandantSchema, int bilanzSchema, DateTime wjDatum, int periodeBis, short bilanzArt, int anzahlJahre, int konsolidierung, int Auswertungskreis);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReloadAll();

		/// <summary>
		/// pos is passed by reference, so the caller's variable is sent in and overwritten with
		/// whatever the COM side writes back.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetFirstBilanzPosition(ref int pos, int jahreZuBeachten);

		/// <summary>
		/// curPos is input only; the following position comes back in nextpos, which is the value
		/// the caller passes as curPos on the next call.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetNextBilanzPosition(int curPos, ref int nextpos, int jahreZuBeachten);

		/// <summary>
		/// Every ref argument needs an initialized variable: its current value goes to the COM side
		/// and is replaced by what comes back, the three strings as BSTRs and both amounts as
		/// four-decimal CURRENCY values.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPos(int bpos, [MarshalAs(UnmanagedType.BStr)] ref string format, [MarshalAs(UnmanagedType.BStr)] ref string gliederung, [MarshalAs(UnmanagedType.BStr)] ref string bezeichnung, [MarshalAs(UnmanagedType.Currency)] ref decimal wert, [MarshalAs(UnmanagedType.Currency)] ref decimal vjwert);

		/// <summary>
		/// Same exchange as GetPos, but it returns five CURRENCY amounts (wert through wert4)
		/// instead of two.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetPos5Jahre(int bpos, [MarshalAs(UnmanagedType.BStr)] ref string format, [MarshalAs(UnmanagedType.BStr)] ref string gliederung, [MarshalAs(UnmanagedType.BStr)] ref string bezeichnung, [MarshalAs(UnmanagedType.Currency)] ref decimal wert, [MarshalAs(UnmanagedType.Currency)] ref decimal wert1, [MarshalAs(UnmanagedType.Currency)] ref decimal wert2, [MarshalAs(UnmanagedType.Currency)] ref decimal wert3, [MarshalAs(UnmanagedType.Currency)] ref decimal wert4);

		/// <summary>
		/// Takes a balance-sheet position and returns its text as a BSTR converted to a managed
		/// string.
		/// </summary>
		[DispId(9)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string get_m_Bereich(int bilanzPosition);
	}

	[ComImport, Guid("F838BBE8-576A-4AC3-9358-C1CBD53F791E")]
	[TypeLibType((short)4160)]
	public partial interface IRwBuchung
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SeekKontierZeile(int pos);

		/// <summary>
		/// Only waehrung is input-only. The gross amount travels as a double, while the three split
		/// amounts use CURRENCY and so hold four decimal places. Each amount is paired with the
		/// string passed beside it.
		/// </summary>
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SplitBetraege([MarshalAs(UnmanagedType.BStr)] string waehrung, ref double bruttobetrag, [MarshalAs(UnmanagedType.BStr)] ref string stsl1, [MarshalAs(UnmanagedType.Currency)] ref decimal betrag1, [MarshalAs(UnmanagedType.BStr)] ref string stsl2, [MarshalAs(UnmanagedType.Currency)] ref decimal betrag2, [MarshalAs(UnmanagedType.BStr)] ref string stsl3, [MarshalAs(UnmanagedType.Currency)] ref decimal betrag3);

		/// <summary>
		/// nummer is [In] only; the field text comes back as the return value.
		/// </summary>
		[DispId(23)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string get_m_FreiesFeld([In] int nummer);

		[DispId(25)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Refresh();
	}

	[ComImport, Guid("1BB5D6CC-F4AF-11D2-AEE7-000083F3B333")]
	[TypeLibType((short)4160)]
	public partial interface IRwBuchungsImport
	{
		/// <summary>
		/// The returned string is one error description, and str_Format and l_SG are filled through
		/// out parameters on the same call; get_NextErrorDescription has the identical shape for
		/// the entries that follow.
		/// </summary>
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string get_FirstErrorDescription([MarshalAs(UnmanagedType.BStr)] out string str_Format, out int l_SG);

		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string get_NextErrorDescription([MarshalAs(UnmanagedType.BStr)] out string str_Format, out int l_SG);
	}

	[ComImport, Guid("68755C09-3A6C-4274-9242-2E4B10CFFAC4")]
	[TypeLibType((short)4160)]
	public interface IRwBuchungsabgleich
	{
		/// <summary>
		/// Both dates are converted to OLE dates before the call, and fileName is passed as a BSTR;
		/// nothing is returned.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DoAbgleich(int mandnr, DateTime wjDatum, DateTime periodeBis, [MarshalAs(UnmanagedType.BStr)] string fileName);
	}

	[ComImport, Guid("14C62BEB-81D2-4D25-832C-5B3DCA7B0355")]
	[TypeLibType((short)4288)]
	public interface IRwBuchungskreisTool
	{
		/// <summary>
		/// check crosses as one unsigned byte, so it accepts only 0 to 255.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBuchungskreis(int bukreis, byte check);
	}

	[ComImport, Guid("0B53777C-6C38-11D2-ADF1-000083F3B333")]
	[TypeLibType((short)4160)]
	public partial interface IRwBuchungsstapel
	{
		/// <summary>
		/// Returns an int, not a bool, so callers must compare the number themselves.
		/// </summary>
		[DispId(4)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int get_IsInPeriode(int monat, int jahr);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Refresh();
	}

	[ComImport, Guid("0B53777F-6C38-11D2-ADF1-000083F3B333")]
	[TypeLibType((short)4160)]
	public partial interface IRwBuchungsstapelWJ
	{
		/// <summary>
		/// The [In] attributes make both arguments one-way; nothing is copied back after the call.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddBuchungsstapel([In] DateTime buchungsdatum, [In][MarshalAs(UnmanagedType.BStr)] string stapelname);

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DeleteBuchungsstapel([In] DateTime buchungsdatum, [In][MarshalAs(UnmanagedType.BStr)] string stapelname);

		/// <summary>
		/// Unlike DeleteBuchungsstapel, this variant takes two extra int options and returns an int
		/// result.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int DeleteBuchungsstapelEx([In] DateTime buchungsdatum, [In][MarshalAs(UnmanagedType.BStr)] string stapelname, [In] int forceOPLoeschen, [In] int undoZahlstatus);

		/// <summary>
		/// The three filter calls take no arguments and return nothing, so their effect shows only
		/// through other members of the same object.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFilterOnJournalisierteStapel();

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFilterOnOffeneBuchStapel();

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFilterOnAlleBuchStapel();
	}

	[ComImport, Guid("0B537770-6C38-11D2-ADF1-000083F3B333")]
	[TypeLibType((short)4160)]
	public partial interface IRwDebitorkonten
	{
		/// <summary>
		/// The parameter keeps its type-library name; the string goes in as a BSTR and the result
		/// comes back as an int.
		/// </summary>
		[DispId(6)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int get_ExistsFibuKonto([MarshalAs(UnmanagedType.BStr)] string __MIDL__IRwDebitorkonten0001);

		[DispId(7)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string get_CreateKontoNummer([MarshalAs(UnmanagedType.BStr)] string nr, [MarshalAs(UnmanagedType.BStr)] string Name);

		/// <summary>
		/// The found account is returned as a COM interface pointer and wrapped in a runtime
		/// callable wrapper of type RwFibuKonto.
		/// </summary>
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[SpecialName]
		[MethodImpl(MethodImplOptions.InternalCall)]
		RwFibuKonto get_SearchAndPosKonto([MarshalAs(UnmanagedType.BStr)] string kontoNr);
	}
}
