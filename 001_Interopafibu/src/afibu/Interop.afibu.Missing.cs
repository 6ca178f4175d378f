// Types that the partial decompile of Interop.afibu lacks (coclass interfaces, the
// event interface of DReweAppEvents, and interfaces whose definition is not part of 001).
// Shape follows tlbimp output: for a coclass XClass : IX, X the coclass interface X has
// the GUID of IX, carries [CoClass(typeof(XClass))] and adds no members.
namespace afibu
{
	using System.Runtime.InteropServices;

	// ---- coclass interfaces (GUID = GUID of the default interface IX) ----

	[ComImport, Guid("75E42BA0-697E-11D2-ADED-000083F3B333")]
	[CoClass(typeof(AddFibuProjectImpClass))]
	public interface AddFibuProjectImp : IAddFibuProjectImp
	{
	}

	[ComImport, Guid("BDF5FC63-6AB5-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwFibuWJClass))]
	public interface RwFibuWJ : IRwFibuWJ
	{
	}

	[ComImport, Guid("5A938D23-EE56-11D2-AED9-000083F3B333")]
	[CoClass(typeof(RwFibuKontoClass))]
	public interface RwFibuKonto : IRwFibuKonto
	{
	}

	[ComImport, Guid("1BB5D6CC-F4AF-11D2-AEE7-000083F3B333")]
	[CoClass(typeof(RwBuchungsImportClass))]
	public interface RwBuchungsImport : IRwBuchungsImport
	{
	}

	[ComImport, Guid("BA0AFD76-60F7-4C8B-B2C8-083E39D6BFF6")]
	[CoClass(typeof(RwKontenblattClass))]
	public interface RwKontenblatt : IRwKontenblatt
	{
	}

	[ComImport, Guid("0B537770-6C38-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwDebitorkontenClass))]
	public interface RwDebitorkonten : IRwDebitorkonten
	{
	}

	[ComImport, Guid("0B537773-6C38-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwKreditorkontenClass))]
	public interface RwKreditorkonten : IRwKreditorkonten
	{
	}

	[ComImport, Guid("0B53776D-6C38-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwSachkontenClass))]
	public interface RwSachkonten : IRwSachkonten
	{
	}

	[ComImport, Guid("0B53777C-6C38-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwBuchungsstapelClass))]
	public interface RwBuchungsstapel : IRwBuchungsstapel
	{
	}

	[ComImport, Guid("0B53777F-6C38-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwBuchungsstapelWJClass))]
	public interface RwBuchungsstapelWJ : IRwBuchungsstapelWJ
	{
	}

	[ComImport, Guid("F838BBE8-576A-4AC3-9358-C1CBD53F791E")]
	[CoClass(typeof(RwBuchungClass))]
	public interface RwBuchung : IRwBuchung
	{
	}

	[ComImport, Guid("0B537764-6C38-11D2-ADF1-000083F3B333")]
	[CoClass(typeof(RwBilanzInfoClass))]
	public interface RwBilanzInfo : IRwBilanzInfo
	{
	}

	[ComImport, Guid("68755C09-3A6C-4274-9242-2E4B10CFFAC4")]
	[CoClass(typeof(RwBuchungsabgleichClass))]
	public interface RwBuchungsabgleich : IRwBuchungsabgleich
	{
	}

	[ComImport, Guid("14C62BEB-81D2-4D25-832C-5B3DCA7B0355")]
	[CoClass(typeof(RwBuchungskreisToolClass))]
	public interface RwBuchungskreisTool : IRwBuchungskreisTool
	{
	}

	[ComImport, Guid("3E27DCAB-04C8-4B32-BEFE-BAB17E4380C1")]
	[CoClass(typeof(RWKontoAuflistungClass))]
	public interface RWKontoAuflistung : IRWKontoAuflistung
	{
	}

	[ComImport, Guid("1BB5D6C9-F4AF-11D2-AEE7-000083F3B333")]
	[CoClass(typeof(RwOPClass))]
	public interface RwOP : IRwOP
	{
	}

	[ComImport, Guid("1BB5D6C6-F4AF-11D2-AEE7-000083F3B333")]
	[CoClass(typeof(RwOPSucheClass))]
	public interface RwOPSuche : IRwOPSuche
	{
	}

	[ComImport, Guid("549B0C2F-9053-4EFF-8541-15F883508924")]
	[CoClass(typeof(RwPersKontoDataClass))]
	public interface RwPersKontoData : IRwPersKontoData
	{
	}

	[ComImport, Guid("89135769-ED1C-4AE8-AE44-D92F21E657D2")]
	[CoClass(typeof(RwZahlungsSlClass))]
	public interface RwZahlungsSl : IRwZahlungsSl
	{
	}

	// ---- event interface of the source interface DReweAppEvents ----
	// tlbimp would declare "event DReweAppEvents_NotifyProgressEventHandler NotifyProgress;"
	// here (plus [ComEventInterface(typeof(DReweAppEvents), typeof(DReweAppEvents_EventProvider))]).
	// Left out: RwFibuWJClass (the only implementer) declares no such event, and
	// DReweAppEvents_EventProvider is not part of 001, so adding either would not compile.
	[ComVisible(false)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface DReweAppEvents_Event
	{
	}

	// ---- interfaces whose definition is not in 001 ----
	// No code in 001, 002 or 005 calls a member on them, so they have no members.
	// The GUIDs are PLACEHOLDERS (the real IIDs are not in the repo); replace them from
	// the typelib before using these interfaces against the real COM server.

	// project of the ADDISON basics typelib; parameter of IAddFibuProjectImp.Attach
	[ComImport, Guid("86519F2F-92E8-5A40-8363-1F0AF6CE55A8")] // placeholder IID
	[TypeLibType((short)4160)]
	public interface IAddProject
	{
	}

	// returned by IRwFibuKonto.get_GetUnterkonto
	[ComImport, Guid("2B13288C-B6DE-57D4-8D4F-79950A927C03")] // placeholder IID
	[TypeLibType((short)4160)]
	public interface RwUnterkonto
	{
	}

	// returned by IRwKontenblatt.GetKostverteilungKreis1/2
	[ComImport, Guid("CE479080-501E-587E-A0A7-44FF342081BD")] // placeholder IID
	[TypeLibType((short)4160)]
	public interface RwKostVerteilung
	{
	}

	// returned by IRwOPSuche.get_GetOPAccessAt
	[ComImport, Guid("A3DF9446-E9C3-5A8E-8385-84674106C7AE")] // placeholder IID
	[TypeLibType((short)4160)]
	public interface RwOPAccess
	{
	}

	// returned by IRwFibuWJ.get_GetBItem
	[ComImport, Guid("B09AE990-BEBE-5372-93C9-156D7ABD692A")] // placeholder IID
	[TypeLibType((short)4160)]
	public interface RwBilanzItem
	{
	}
}
