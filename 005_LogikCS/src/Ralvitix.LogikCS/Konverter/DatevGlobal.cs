using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.Import.Schnittstellen;

namespace Ralvitix.LogikCS.Konverter;

/// <summary>
/// Verarbeitet ein ZIP mit DATEV-Exportdateien (EXTF-CSVs) eines Mandanten.
///
/// Die ZIP-Datei (inkl. enthaltener ZIPs) wird ausgepackt, Zeilenumbrueche innerhalb
/// von CSV-Feldern werden entfernt, die Versionskennung im Header wird bei Bedarf
/// auf <see cref="DatevProVersion"/> angehoben und Berater-/Mandantennummer werden
/// eingetragen. Die Datensaetze werden gezaehlt und ein Paket fuer die weitere
/// Verarbeitung erzeugt.
/// </summary>
public partial class DatevGlobal : DatevBase, IReaderBase
{
    /// <summary>ParserParameter-Token: es werden nur die Buchungsstapel-Dateien
    /// ins Paket uebernommen, alle anderen CSV-Dateien werden nur gezaehlt.</summary>
    private const string TokenNurBuchungsstapel = "nurBuchungsstapel";

    /// <summary>Zielversion des DATEV-Exports. Dateien mit einer niedrigeren
    /// Versionsnummer werden auf diesen Stand angehoben.</summary>
    private const int DatevProVersion = 700;

    /// <summary>Anzahl der entfernten Zeilenumbrueche je Stammdaten-CSV (Dateiname).</summary>
    private readonly Dictionary<string, int> _bereinigteUmbrueche;

    /// <summary>Versionsanhebungen je Stammdaten-CSV (Dateiname -> Version vorher).</summary>
    private readonly Dictionary<string, int> _hochgestufteVersionen;

    /// <summary>Beraternummer, mit der die Mandantendaten ueberschrieben werden.</summary>
    private string _beraterNummer;

    /// <summary>Mandantennummer, mit der die Mandantendaten ueberschrieben werden.</summary>
    private string _mandantenNummer;

    /// <summary>Pro Stammdaten-CSV das Format, die Anzahl der Datensaetze,
    /// die Anzahl der Zeilen mit Beleglink sowie ob die Datei uebernommen wurde.</summary>
    private readonly List<(string Name, string Format, int Datensaetze, int MitBeleg, bool Uebernommen)> _zaehlung;

    /// <summary>Wahr, wenn der ParserParameter <see cref="TokenNurBuchungsstapel"/> enthaelt.</summary>
    private bool _nurBuchungsstapel;

    /// <summary>Konstruktuer</summary>
    public DatevGlobal(vFirmenZuParser parser) : base(parser)
    {
        _bereinigteUmbrueche = [];
        _hochgestufteVersionen = [];
        _zaehlung = [];
        _nurBuchungsstapel = InnerHatToken(_parser.ParserParameter, TokenNurBuchungsstapel);
        Firmen? firma = _entities.Firmen.FirstOrDefault(f => f.Id == _parser.FirmenId);
        // A stored number is used only if it parses as a positive integer and is rewritten through
        // ToString, so "0123" becomes "123". A missing company, blank, non-numeric, zero or
        // negative value falls back to 1000 plus the company Id, e.g. Id 42 gives "1042".
        if (!string.IsNullOrWhiteSpace(firma?.BeraternummerDatev) && int.TryParse(firma.BeraternummerDatev, out int beraterNr) && beraterNr > 0)
        {
            // Beraternummer ist bei der Firma hinterlegt
            _beraterNummer = beraterNr.ToString();
        }
        else
        {
            // Fallback: Berater-Nummer setzt sich aus 1000 + firmen.Id zusammen ...
            _beraterNummer = (1000 + (int)_parser.FirmenId).ToString();
        }
        // SingleOrDefault throws if several customers share this Id. If none is found, the client
        // number stays empty rather than null.
        _mandantenNummer = _entities.FirmenKunden.SingleOrDefault(x => x.Id == _parser.AktuelleDatei.KundenId)?.KundenNummer ?? string.Empty;
        // Reading runs inside the constructor, so it stays last: the collections, token flag and
        // both numbers must be set before it starts.
        InnerReadFromFile();
    }
}
