// Members of afibu that the partial decompile lacks and that 002 (Ralvitix.AddisonToKK) calls:
// the parameterless properties (IRw*.m_*, GetLastWJ, GetFirst/GetNext, ...) and the default
// members (indexers: fibu[monat, jahr], stapel[i], konten[nr], kontenblatt[pos], import[mandant, datei]).
// Each interface gets the member, and its coclass the matching extern member, through the
// partial declarations (the existing declarations carry "partial" for this; nothing else in them changed).
// Names and types follow the calls in 002. The typelib is not in the repo, so the real DispIds and
// vtable slots are not known: default members carry DISPID_VALUE (0), the other members no DispId.
// These declarations make the call forms compile; like the rest of the partial decompile they do not
// make 001 a faithful interop of the COM server (regenerate it from the typelib before using it there).
namespace afibu
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	public partial interface IAddFibuProjectImp
	{
		/// <summary>
		/// Reading this property calls into the COM server each time; no value is kept on the
		/// managed side, so every read (including one from a debugger watch window) goes back to
		/// the server.
		/// </summary>
		RwFibuWJ GetLastWJ
		{
			// The returned interface pointer is wrapped in a runtime callable wrapper typed as
			// RwFibuWJ. That type inherits IRwFibuWJ, so callers can use the year members declared
			// below directly on the result without a cast.
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Both arguments are int and the order is monat then jahr. A call site that swaps them
		/// still compiles and silently asks the server for a different entry.
		/// </summary>
		[DispId(0)]
		RwFibuWJ this[int monat, int jahr]
		{
			// C# gives this indexer the metadata name Item. Reflection or by-name late binding
			// must look for Item or get_Item, not for monat or jahr or the class name.
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class AddFibuProjectImpClass
	{
		/// <summary>
		/// This pairs with the interface property of the same name and type. The runtime supplies
		/// the body by forwarding the call to the wrapped COM object, so there is no managed code
		/// here to step into or change.
		/// </summary>
		public virtual extern RwFibuWJ GetLastWJ
		{
			// InternalCall together with MethodCodeType.Runtime marks this getter as implemented
			// by the runtime. Replacing extern with a managed body would stop the call from
			// reaching the server.
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// Holding either the class or the interface type gives the same indexer with the same
		/// argument order, so call sites can switch between them without other changes.
		/// </summary>
		[DispId(0)]
		public virtual extern RwFibuWJ this[int monat, int jahr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwFibuWJ
	{
		/// <summary>
		/// The COM DATE value becomes a DateTime. Its whole part counts days and its fraction is
		/// the time of day, so a fraction of 0.5 arrives as 12:00 and a fraction of 0 as midnight.
		/// </summary>
		DateTime m_Beginn
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This is a separate server call from m_Beginn, with the same DATE-to-DateTime conversion.
		/// </summary>
		DateTime m_Ende
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Despite its verb-like name this is a property, so callers read it without parentheses.
		/// The RwBuchungsstapelWJ it returns offers m_Count and an int indexer, declared further
		/// down.
		/// </summary>
		RwBuchungsstapelWJ getBuchungsstapelWJ
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The three account collections come back as three distinct types with identical GetFirst,
		/// GetNext and string-indexer shapes. A routine written for one kind cannot take another
		/// unless it is overloaded or goes through a shared abstraction.
		/// </summary>
		RwSachkonten m_Sachkonten
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		RwDebitorkonten m_Debitorkonten
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		RwKreditorkonten m_Kreditorkonten
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwFibuWJClass
	{
		/// <summary>
		/// The class side of the year members repeats the interface signatures exactly. A mismatch
		/// in type or marshalling between the two declarations would make the class no longer
		/// satisfy the interface.
		/// </summary>
		public virtual extern DateTime m_Beginn
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_Ende
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// Like the interface member, this returns a fresh wrapper for the server object on each
		/// read, typed as the coclass interface.
		/// </summary>
		public virtual extern RwBuchungsstapelWJ getBuchungsstapelWJ
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwSachkonten m_Sachkonten
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwDebitorkonten m_Debitorkonten
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwKreditorkonten m_Kreditorkonten
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwBuchungsstapelWJ
	{
		/// <summary>
		/// The count is an int fetched from the server on every access. A loop written as i &lt;
		/// x.m_Count makes one server call per iteration, which reading it once into a local
		/// avoids.
		/// </summary>
		int m_Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The index is passed as a 32-bit int. Whether the first element is 0 or 1 is decided by
		/// the server; nothing here sets it.
		/// </summary>
		[DispId(0)]
		RwBuchungsstapel this[int index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwBuchungsstapelWJClass
	{
		public virtual extern int m_Count
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// This is the class-side twin of the interface indexer. Both resolve to the same
		/// runtime-forwarded getter on the wrapped object.
		/// </summary>
		[DispId(0)]
		public virtual extern RwBuchungsstapel this[int index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwBuchungsstapel
	{
		/// <summary>
		/// The server's BSTR is copied into a new managed string and the marshaller releases the
		/// BSTR, so the caller only ever owns the managed copy.
		/// </summary>
		string m_Name
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This count is read from one RwBuchungsstapel, whereas m_Count above is read from the
		/// RwBuchungsstapelWJ that hands these objects out. The two come from different server
		/// objects.
		/// </summary>
		int AnzahlBuchungen
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_ObjectID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// m_Aenderungsdatum, m_BuchungsDatum and m_Erstellungsdatum are each their own server
		/// call, each with the DATE-to-DateTime conversion.
		/// </summary>
		DateTime m_Aenderungsdatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		DateTime m_BuchungsDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		DateTime m_Erstellungsdatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// A COM CURRENCY is a 64-bit integer scaled by 10,000 and is converted to decimal on
		/// return. A raw 123456 arrives as 12.3456m, so results never have more than four decimal
		/// places.
		/// </summary>
		decimal LetzteKontrollsumme
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Each element comes back typed as RwBuchung, the same type that RwKontenblatt.GetBuchung
		/// returns, so one routine can read postings reached by either path.
		/// </summary>
		[DispId(0)]
		RwBuchung this[int index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwBuchungsstapelClass
	{
		public virtual extern string m_Name
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int AnzahlBuchungen
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_ObjectID
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_Aenderungsdatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_BuchungsDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_Erstellungsdatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// The class-side CURRENCY return keeps the same four-decimal scaling as the interface
		/// member.
		/// </summary>
		public virtual extern decimal LetzteKontrollsumme
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		[DispId(0)]
		public virtual extern RwBuchung this[int index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwBuchung
	{
		/// <summary>
		/// Every member of this interface is read-only. A posting obtained through these wrappers
		/// can be inspected but not altered through them.
		/// </summary>
		DateTime m_BelegDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_BelegLink
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Belegnummer1
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Belegnummer2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Belegnummer2Eingabe
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This arrives as a CURRENCY scaled by 10,000, so it is exact to four decimal places; for
		/// example, a raw -50000 becomes -5.0000m.
		/// </summary>
		decimal m_Betrag
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_BuchungsId
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_Buchungskreis
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_Buchungsnr
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Buchungsschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Buchungstext
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Gegenkonto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// m_isAutomatik, m_IsEingabe and m_IsValidPos are plain ints with no conversion to bool,
		/// so any nonzero value the server sends reaches callers unchanged.
		/// </summary>
		int m_isAutomatik
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_IsEingabe
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_IsValidPos
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Konto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Kost1
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Kost2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Like m_Betrag, this is a scaled CURRENCY and therefore a decimal.
		/// </summary>
		decimal m_Steuerbetrag
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Unlike the currency amounts, this percentage arrives as an unscaled double. A value like
		/// 19 is exact but 7.7 is only approximated, and multiplying it by a decimal amount needs
		/// an explicit conversion in C#.
		/// </summary>
		double m_SteuerProzentsatz
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Steuerschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwBuchungClass
	{
		public virtual extern DateTime m_BelegDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_BelegLink
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Belegnummer1
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Belegnummer2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Belegnummer2Eingabe
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// Both the class and interface declarations of m_Betrag need the Currency return
		/// attribute. Without it the two members would marshal the value differently.
		/// </summary>
		public virtual extern decimal m_Betrag
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_BuchungsId
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_Buchungskreis
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_Buchungsnr
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Buchungsschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Buchungstext
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Gegenkonto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_isAutomatik
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_IsEingabe
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_IsValidPos
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Konto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Kost1
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Kost2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern decimal m_Steuerbetrag
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern double m_SteuerProzentsatz
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Steuerschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwDebitorkonten
	{
		/// <summary>
		/// GetFirst and GetNext are properties, not methods, so each read is a server call. A
		/// debugger watch or a second read in one expression makes an extra call.
		/// </summary>
		RwFibuKonto GetFirst
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		RwFibuKonto GetNext
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The account number is marshalled as a BSTR that is allocated for the call and freed
		/// afterwards. Leading zeros or letters in the key therefore reach the server exactly as
		/// written.
		/// </summary>
		[DispId(0)]
		RwFibuKonto this[[MarshalAs(UnmanagedType.BStr)] string kontoNr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwDebitorkontenClass
	{
		/// <summary>
		/// The class-side enumeration getters forward to the same server calls as the interface
		/// ones, so mixing class and interface references in one walk still hits one server object.
		/// </summary>
		public virtual extern RwFibuKonto GetFirst
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwFibuKonto GetNext
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		[DispId(0)]
		public virtual extern RwFibuKonto this[[MarshalAs(UnmanagedType.BStr)] string kontoNr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwKreditorkonten
	{
		/// <summary>
		/// This has the same member shapes as the debtor collection, but the types are separate, so
		/// a RwKreditorkonten reference cannot be passed where RwDebitorkonten is expected.
		/// </summary>
		RwFibuKonto GetFirst
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		RwFibuKonto GetNext
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(0)]
		RwFibuKonto this[[MarshalAs(UnmanagedType.BStr)] string kontoNr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwKreditorkontenClass
	{
		public virtual extern RwFibuKonto GetFirst
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwFibuKonto GetNext
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		[DispId(0)]
		public virtual extern RwFibuKonto this[[MarshalAs(UnmanagedType.BStr)] string kontoNr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwSachkonten
	{
		/// <summary>
		/// This is the third of the account collections with the identical GetFirst, GetNext and
		/// string-indexer trio. Each of them yields RwFibuKonto.
		/// </summary>
		RwFibuKonto GetFirst
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		RwFibuKonto GetNext
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(0)]
		RwFibuKonto this[[MarshalAs(UnmanagedType.BStr)] string kontoNr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwSachkontenClass
	{
		public virtual extern RwFibuKonto GetFirst
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwFibuKonto GetNext
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		[DispId(0)]
		public virtual extern RwFibuKonto this[[MarshalAs(UnmanagedType.BStr)] string kontoNr]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwFibuKonto
	{
		/// <summary>
		/// The account number is a string, the same type the three account indexers take as their
		/// key.
		/// </summary>
		string m_KontoNr
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwFibuKontoClass
	{
		public virtual extern string m_KontoNr
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwKontenblatt
	{
		/// <summary>
		/// This is the only settable member of this interface. Each assignment is sent to the
		/// server at once with no local copy kept, so reading it back makes another call and
		/// returns whatever the server holds.
		/// </summary>
		int ExpandVerdichtung
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// Unlike every other indexer here, this one returns an int rather than an object wrapper.
		/// </summary>
		[DispId(0)]
		int this[int pos]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// This property returns a wrapper for a posting whose members are declared on IRwBuchung
		/// above.
		/// </summary>
		RwBuchung GetBuchung
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		DateTime m_BuchungsDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		DateTime m_Erfassungsdatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_ErfasstVon
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		DateTime m_BelegDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_BelegNr
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_BelegNr2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The amount is a scaled CURRENCY converted to decimal with four decimal places, matching
		/// the amount on IRwBuchung.
		/// </summary>
		decimal m_Betrag
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_Buchungskreis
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Buchungsschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Buchungstext
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Gegenkonto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// m_IsAbgestimmt and m_JournalSeite are raw ints passed through without conversion.
		/// </summary>
		int m_IsAbgestimmt
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int m_JournalSeite
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Konto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Kost1
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Kost2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The quantity is an unscaled double, so it carries binary floating-point rounding, unlike
		/// the decimal amount.
		/// </summary>
		double m_Menge
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_Steuerschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The currency is available both as an int id and, through m_WaehrungKuerzel, as a string.
		/// These are two independent server reads.
		/// </summary>
		int m_WaehrungID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		string m_WaehrungKuerzel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwKontenblattClass
	{
		/// <summary>
		/// Both accessors are runtime-forwarded. The setter sends the new int to the server on
		/// assignment; nothing is kept in the wrapper.
		/// </summary>
		public virtual extern int ExpandVerdichtung
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		[DispId(0)]
		public virtual extern int this[int pos]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern RwBuchung GetBuchung
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_BuchungsDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_Erfassungsdatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_ErfasstVon
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern DateTime m_BelegDatum
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_BelegNr
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_BelegNr2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern decimal m_Betrag
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_Buchungskreis
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Buchungsschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Buchungstext
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Gegenkonto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_IsAbgestimmt
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_JournalSeite
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Konto
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Kost1
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Kost2
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern double m_Menge
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_Steuerschluessel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int m_WaehrungID
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern string m_WaehrungKuerzel
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}

	public partial interface IRwBuchungsImport
	{
		/// <summary>
		/// The setter marshals the managed string into a BSTR that exists only for the call. The
		/// getter returns a new managed copy of whatever the server now holds.
		/// </summary>
		string str_ConfigDatei
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		string strImportDatei
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		string DefaultBuchungsstapelName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		string str_BuchungsText
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		string str_ImportVariante
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// This is an int with both get and set. Assigning it changes state on the server object,
		/// so the value seen by later calls is the one last assigned.
		/// </summary>
		int m_SichernUndLoeschen
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// This is a getter with two arguments, so each read calls the server with both of them,
		/// including reads from a watch window. The VARIANT result becomes an object by its type
		/// tag (an integer tag gives a boxed int, a BSTR gives a string, VT_EMPTY gives null), so
		/// test the runtime type before casting.
		/// </summary>
		[DispId(0)]
		object this[int mandantenNr, [MarshalAs(UnmanagedType.BStr)] string importDatei]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Struct)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// AnzahlImportierteBuchungen and AnzahlImportierteZeilen are two separate read-only int
		/// calls to the server, with no value cached in the wrapper.
		/// </summary>
		int AnzahlImportierteBuchungen
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int AnzahlImportierteZeilen
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	public partial class RwBuchungsImportClass
	{
		public virtual extern string str_ConfigDatei
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		public virtual extern string strImportDatei
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		public virtual extern string DefaultBuchungsstapelName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		public virtual extern string str_BuchungsText
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		public virtual extern string str_ImportVariante
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[param: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		public virtual extern int m_SichernUndLoeschen
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			set;
		}

		/// <summary>
		/// The class-side indexer has the same two arguments and the same VARIANT-to-object return
		/// as the interface member.
		/// </summary>
		[DispId(0)]
		public virtual extern object this[int mandantenNr, [MarshalAs(UnmanagedType.BStr)] string importDatei]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Struct)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		public virtual extern int AnzahlImportierteBuchungen
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// This is the last forwarded getter on the import class and, like the rest, has no managed
		/// body.
		/// </summary>
		public virtual extern int AnzahlImportierteZeilen
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}
}
