/*
 * Reads account ledgers and account lists of a client from the accounting libraries, and imports
 * accounts through a file-based booking import. Each public method looks the client up by id in
 * the inherited _addisonConnect, then attaches a new AddFibuProjectImp to that client's number
 * before touching fiscal-year data. The account kind is derived from the number range in
 * InnerGetKontoArt whenever the caller passes KontoArt.Ohne, and that kind picks the debtor,
 * creditor or general-ledger collection. Lookups of single accounts and account lists use the last
 * fiscal year, while the ledger uses the fiscal year that contains the start date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using addisonbasics;
using afibu;
using Ralvitix.AddisonToKK.Models.Addison;
using Ralvitix.AddisonToKK.Logik;
using Ralvitix.AddisonToKK.Models.Import;
using System.Runtime.CompilerServices;
using Ralvitix.AddisonToKK.Models.Enumerations;
using System.IO;

namespace Ralvitix.AddisonToKK;


/// <summary>
/// Gives account-level reads and the account import on top of the connection and credentials held
/// by AddisonBaseConnect.
/// </summary>
public class Konten : AddisonBaseConnect
{

    #region Konstruktoren

    /// <summary>
    /// The user and password are passed unchanged to the base class, which opens the client
    /// connection used by every method here.
    /// </summary>
    public Konten(string addisonUser, string addisonPasswort) : base(addisonUser, addisonPasswort)
    { }

    #endregion Konstruktoren

    #region Methoden

    /// <summary>
    /// Loads the ledger rows of one account between the two dates, with optimiert choosing how many
    /// months are loaded.
    /// </summary>
    public List<KontoBlattZeile> GetKontenblatt(int mandantId, long kontoNummer, DateTime datumStart, DateTime DatumEnde, bool optimiert = true)
        => InnerGetKontenblatt(mandantId, kontoNummer, datumStart, DatumEnde, optimiert);

    /// <summary>
    /// A call with exactly four arguments binds to this overload, not to the one with the optional
    /// flag, so it runs InnerGetKontenblatt with optimiert = false and loads the full month range 1
    /// to 15.
    /// </summary>
    public List<KontoBlattZeile> GetKontenblatt(int mandantId, long kontoNummer, DateTime datumStart, DateTime DatumEnde)
        => InnerGetKontenblatt(mandantId, kontoNummer, datumStart, DatumEnde);

    /// <summary>
    /// Builds one KontoBlattZeile per booking whose booking date is on or before DatumEnde. The
    /// account kind comes from the number alone, and KontoArt.Ohne is searched among the
    /// general-ledger accounts. The list stays empty when the client has no FiBu project or the
    /// account is not found in the fiscal year of datumStart.
    /// </summary>
    private List<KontoBlattZeile> InnerGetKontenblatt(int mandantId, long kontoNummer, DateTime datumStart, DateTime DatumEnde, bool optimiert = false)
    {
        KontoArt kontoArt = InnerGetKontoArt(kontoNummer);

        // A missing client fails here, before any work is handed to the STA thread.
        var addMandant = _addisonConnect[mandantId] ?? throw new AddisonToKkException($"Zur Id {mandantId} wurde kein Mandant gefunden.");

        List<KontoBlattZeile> rueckgabe = new();

        // All calls on the accounting objects run inside this delegate on an STA thread, and rows
        // are collected into the list captured from the outer method.
        ThreadHelper.RunInSTAThread(
            () =>
            {
                var mandantenFibuProject = addMandant.GetFibuProject;

                if (mandantenFibuProject != null)
                {
                    var fibuProject = new AddFibuProjectImp();
                    fibuProject.AttachMandantenNr(addMandant.m_MandantenNr);

                    // The fiscal year is selected by the month and year of datumStart, so a period
                    // that reaches into a later fiscal year still reads from this one.
                    var fibuWJ = fibuProject[datumStart.Month, datumStart.Year] ?? throw new AddisonToKkException($"Wirtschaftsjahr für Mandant {mandantId}, {datumStart.Month} {datumStart.Year} nicht vorhanden.");

                    RwFibuKonto rwKonto = null;
                    // Any failure while choosing the collection or indexing it by the account
                    // number is rethrown with message, inner message and stack trace.
                    try
                    {
                        switch (kontoArt)
                        {
                            case KontoArt.Debitoren:
                                var debitorkonten = new RwDebitorkonten();
                                debitorkonten = fibuWJ.m_Debitorkonten;
                                rwKonto = debitorkonten[kontoNummer.ToString()];
                                break;
                            case KontoArt.Kreditoren:
                                var kreditorkonten = new RwKreditorkonten();
                                kreditorkonten = fibuWJ.m_Kreditorkonten;
                                rwKonto = kreditorkonten[kontoNummer.ToString()];
                                break;
                            case KontoArt.Sachkonten:
                            case KontoArt.Ohne:
                                var sachkonten = new RwSachkonten();
                                sachkonten = fibuWJ.m_Sachkonten;
                                rwKonto = sachkonten[kontoNummer.ToString()];
                                break;
                        }
                    }
                    catch (Exception ex1)
                    {
                        throw new AddisonToKkException($"Fehler beim Auswaehlen der Konten: {ex1.Message} {ex1.InnerException?.Message}\n{ex1.StackTrace}");
                    }
                    if (rwKonto != null)
                    {
                        // Without optimisation the whole month range 1 to 15 is loaded.
                        var startMonat = 1;
                        var endMonat = 15;

                        if (optimiert)
                        {
                            startMonat = datumStart.Month;
                            // Example: a start in month 3 and an end in month 6 of the same year
                            // load months 3 to 6, while an end in a later year keeps the upper
                            // bound at 15.
                            endMonat = DatumEnde.Year > datumStart.Year ? 15 : DatumEnde.Month;
                        }

                        var rwKontenblatt = new RwKontenblatt();
                        // Bookings are loaded by the client id and by the account number read back
                        // from the found account, not by the number passed in.
                        rwKontenblatt.LoadBuchungen(mandantId, rwKonto.m_KontoNr.ToString(), datumStart, startMonat, endMonat);
                        rwKontenblatt.ExpandVerdichtung = 1;

                        var position = 0;
                        var crLf = Environment.NewLine;
                        try
                        {
                            // The indexer positions the sheet on a row and returns 0 while that
                            // row exists. The loop ends at the first nonzero result, so the m_
                            // fields read below always belong to the current position.
                            while (rwKontenblatt[position] == 0)
                            {
                                // The booking date is read as text, trimmed, stripped of line
                                // breaks and parsed with the current culture. Bookings after
                                // DatumEnde are skipped, but the position still advances.
                                if (DatumEnde >= DateTime.Parse(rwKontenblatt.m_BuchungsDatum.ToString().Trim().Replace(crLf, string.Empty)))
                                {
                                    KontoBlattZeile zeile = new KontoBlattZeile();
                                    var rwBuchung = rwKontenblatt.GetBuchung;
                                    var buchId = rwBuchung.m_BuchungsId;
                                    zeile.Angelegt_Datum = rwKontenblatt.m_Erfassungsdatum.ToString().Trim().Replace(crLf, string.Empty) ?? "";
                                    zeile.Angelegt_User = rwKontenblatt.m_ErfasstVon ?? "";
                                    zeile.Belegdatum = rwKontenblatt.m_BelegDatum.ToString().Trim().Replace(crLf, string.Empty) ?? "";
                                    zeile.Belegnummer_1 = rwKontenblatt.m_BelegNr.Trim().Replace(crLf, string.Empty).Trim() ?? "";
                                    zeile.Belegnummer_2 = rwKontenblatt.m_BelegNr2.Trim().Replace(crLf, string.Empty).Trim() ?? "";
                                    // TryParse sets betrag to 0 when the amount text cannot be
                                    // parsed, so an unreadable amount becomes 0 instead of an
                                    // error.
                                    decimal betrag = zeile.Betrag;
                                    decimal.TryParse(rwKontenblatt.m_Betrag.ToString(), out betrag);
                                    zeile.Betrag = betrag;
                                    zeile.Buchungsdatum = rwKontenblatt.m_BuchungsDatum.ToString().Trim().Replace(crLf, string.Empty) ?? "";
                                    zeile.Buchungskreis = rwKontenblatt.m_Buchungskreis.ToString().Trim() ?? "";
                                    zeile.Buchungsschluessel = rwKontenblatt.m_Buchungsschluessel ?? "";
                                    zeile.Buchungstext = rwKontenblatt.m_Buchungstext.Trim().Replace(crLf, string.Empty) ?? "";
                                    zeile.Documentenlink = rwKontenblatt.GetBuchung.m_BelegLink;
                                    zeile.Gegenkonto = rwKontenblatt.m_Gegenkonto.ToString() ?? "";
                                    zeile.Geprueft = rwKontenblatt.m_IsAbgestimmt.ToString().Trim().Replace(crLf, string.Empty) ?? "";
                                    zeile.Journalseite = rwKontenblatt.m_JournalSeite.ToString().Replace(crLf, string.Empty) ?? "";
                                    zeile.Kontonummer = rwKontenblatt.m_Konto.ToString().Replace(crLf, string.Empty) ?? "";
                                    zeile.Kost_1 = rwKontenblatt.m_Kost1.ToString().Replace(crLf, string.Empty) ?? "";
                                    zeile.Kost_2 = rwKontenblatt.m_Kost2.ToString().Replace(crLf, string.Empty) ?? "";
                                    zeile.Mandantennummer = mandantId.ToString();
                                    zeile.Menge = rwKontenblatt.m_Menge.ToString().Replace(crLf, string.Empty) ?? "";
                                    zeile.Steuerschluessel = rwKontenblatt.m_Steuerschluessel.Trim() ?? "";
                                    zeile.Waehrungsschluessel = rwKontenblatt.m_WaehrungID.ToString().Replace(crLf, string.Empty) ?? "";
                                    zeile.Waehrungskuerzel = rwKontenblatt.m_WaehrungKuerzel.Trim();
                                    // POS is the row index in the loaded sheet, not in the result.
                                    // Example: if rows 0 and 2 pass the date filter and row 1 does
                                    // not, the result holds POS 0 and 2.
                                    zeile.POS = position;
                                    zeile.BuchungsId = rwKontenblatt.GetBuchung.m_BuchungsId;
                                    rueckgabe.Add(zeile);
                                }
                                position++;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new AddisonToKkException($"Fehler beim Konvertieren: {ex.Message} {ex.InnerException?.Message}\n{ex.StackTrace}");
                        }
                    }
                }
            });

        return rueckgabe;
    }

    /// <summary>
    /// Gibt alle Konten des Mandanten zurück
    /// </summary>
    /// <param name="mandantenNummer"></param>
    /// <returns></returns>
    private List<RwFibuKonto> GetAlleKonten(int mandantenNummer, KontoArt kontoArt)
    {
        var mandant = _addisonConnect[mandantenNummer];

        List<RwFibuKonto> rueckgabe = new();

        if (mandant == null)
        {
            return rueckgabe;
        }
        var fibuProject = new AddFibuProjectImp();
        fibuProject.AttachMandantenNr(mandant.m_MandantenNr);

        RwFibuKonto rwKonto;

        switch (kontoArt)
        {
            case KontoArt.Debitoren:
                rwKonto = fibuProject.GetLastWJ.m_Debitorkonten.GetFirst;
                while (rwKonto != null)
                {
                    rueckgabe.Add(rwKonto);
                    rwKonto = fibuProject.GetLastWJ.m_Debitorkonten.GetNext;
                }
                return rueckgabe;
            case KontoArt.Kreditoren:
                rwKonto = fibuProject.GetLastWJ.m_Kreditorkonten.GetFirst;
                while (rwKonto != null)
                {
                    rueckgabe.Add(rwKonto);
                    rwKonto = fibuProject.GetLastWJ.m_Kreditorkonten.GetNext;
                }
                return rueckgabe;
            case KontoArt.Sachkonten:
                rwKonto = fibuProject.GetLastWJ.m_Sachkonten.GetFirst;
                while (rwKonto != null)
                {
                    rueckgabe.Add(rwKonto);
                    rwKonto = fibuProject.GetLastWJ.m_Sachkonten.GetNext;
                }
                return rueckgabe;
        }

        return rueckgabe;
    }

    /// <summary>
    /// Gibt das Konto des Mandanten zurück
    /// Ist <paramref name="kontoArt"/> auf Ohne, versuche ihn selbst zu ermitteln
    /// </summary>
    /// <param name="mandantId"></param>
    /// <returns></returns>
    private RwFibuKonto GetKonto(int mandantId, long kontonummer, KontoArt kontoArt = KontoArt.Ohne)
    {
        var mandant = _addisonConnect[mandantId];

        if (mandant == null)
        {
            return null;
        }
        // With KontoArt.Ohne the kind comes from the number range. A number outside every range
        // still yields Ohne, no case matches, and the result is null.
        if (kontoArt == KontoArt.Ohne)
        {
            kontoArt = InnerGetKontoArt(kontonummer);
        }
        var fibuProject = new AddFibuProjectImp();
        fibuProject.AttachMandantenNr(mandant.m_MandantenNr);

        RwFibuKonto rueckgabe = null;

        switch (kontoArt)
        {
            case KontoArt.Debitoren:
                // The existence check runs before the indexer, so an unknown number gives null
                // instead of reaching the indexer.
                if (fibuProject.GetLastWJ.m_Debitorkonten.get_ExistsFibuKonto(kontonummer.ToString()) > 0)
                {
                    rueckgabe = fibuProject.GetLastWJ.m_Debitorkonten[kontonummer.ToString()];
                }
                break;
            case KontoArt.Kreditoren:
                if (fibuProject.GetLastWJ.m_Kreditorkonten.get_ExistsFibuKonto(kontonummer.ToString()) > 0)
                {
                    rueckgabe = fibuProject.GetLastWJ.m_Kreditorkonten[kontonummer.ToString()];
                }
                break;
            case KontoArt.Sachkonten:
                if (fibuProject.GetLastWJ.m_Sachkonten.get_ExistsFibuKonto(kontonummer.ToString()) > 0)
                {
                    rueckgabe = fibuProject.GetLastWJ.m_Sachkonten[kontonummer.ToString()];
                }
                break;
        }

        return rueckgabe;
    }

    public List<long> GetAlleMandantenKontonummern(int mandantId, KontoArt kontoArt)
    {
        // Each account number is parsed as long, so a number string that is not numeric makes the
        // call throw.
        return GetAlleKonten(mandantId, kontoArt).Select(x => long.Parse(x.m_KontoNr)).ToList();
    }

    /// <summary>
    /// Imports the accounts of the batch through two temporary files: a control file generated from
    /// the KontoSatz layout and a CSV of stapel.AddisonKontos. It then runs the booking import and
    /// collects its messages and counters. Exceptions are not rethrown but appended to
    /// LogMeldungen, so callers must check that log as well as the messages.
    /// </summary>
    public ImportReturn SetKonten(KontoStapel stapel)
    {
        ImportReturn result = new ImportReturn();

        // Both paths are created under stapel.TempPfad and disposed in the finally block, whether
        // or not the import succeeds.
        var dateiInhaltPfad = TempPath.GetRandom(stapel.TempPfad);
        var dateiBuchungenPfad = TempPath.GetRandom(stapel.TempPfad);

        try
        {
            var mandant = _addisonConnect[stapel.AddisonMandantId] ?? throw new AddisonToKkException($"Mandant mit der Id {stapel.AddisonMandantId} konnte nicht ermittelt werden.");

            var fibuProject = new AddFibuProjectImp();
            fibuProject.AttachMandantenNr(mandant.m_MandantenNr);

            var configInhalt = ConfigGenerator<KontoSatz>.GeneriereSteuerDateiInhalt();

            // The control file is written with the batch encoding. The CSV is written by
            // CsvSchreiber, and the importer reads it back through strImportDatei.
            File.WriteAllText((string)dateiInhaltPfad, configInhalt.ToString(), stapel.Encoding);

            CsvSchreiber csvSchreiber = new();

            csvSchreiber.SchreibeDatei((string)dateiBuchungenPfad, stapel.AddisonKontos);

            var buchImp = new RwBuchungsImport()
            {
                str_ConfigDatei = (string)dateiInhaltPfad,
                strImportDatei = (string)dateiBuchungenPfad,
                DefaultBuchungsstapelName = "Konto-Import",
                str_BuchungsText = "Konto-Import",
                m_SichernUndLoeschen = 0,
                str_ImportVariante = "Addison"
            };
            // The indexer starts the import for the client id and the data file. Its return value
            // is kept but not used. The outcome is read from the error descriptions and counters
            // below.
            var importErgebnis = buchImp[stapel.AddisonMandantId, (string)dateiBuchungenPfad];

            // The importer keeps a cursor over its messages: the first one is fetched here and the
            // rest through get_NextErrorDescription until an empty text comes back.
            var importRueckmeldung = buchImp.get_FirstErrorDescription(out string pVarFehlUrsache, out int pzeile);
            if (importRueckmeldung is not null && importRueckmeldung.Length > 0)
            {
                result.ImportRueckMeldungen.Add(new ImportRueckmeldung()
                {
                    Art = importRueckmeldung.Contains("Fehler") ? FehlerArten.Error : FehlerArten.Info,
                    Rueckmeldung = importRueckmeldung,
                    Zeilennummer = pzeile
                });
                while (!string.IsNullOrEmpty(importRueckmeldung))
                {
                    importRueckmeldung = buchImp.get_NextErrorDescription(out string fehlUrsache, out int zeile);
                    if (string.IsNullOrEmpty(importRueckmeldung))
                    {
                        break;
                    }
                    result.ImportRueckMeldungen.Add(new ImportRueckmeldung()
                    {
                        Art = importRueckmeldung.Contains("Fehler") ? FehlerArten.Error : FehlerArten.Info,
                        Rueckmeldung = importRueckmeldung,
                        Zeilennummer = zeile
                    });
                }
            }
            // The counters are added to the values already in result, not assigned.
            result.ZaehlerBuchungen += buchImp.AnzahlImportierteBuchungen;
            result.ZaehlerZeilen += buchImp.AnzahlImportierteZeilen;

        }
        catch (Exception ex)
        {
            result.LogMeldungen.AppendLine(this.GetType().Namespace + "." + this.GetType().Name + ": " + ex.Message + " " + ex.InnerException?.Message + " " + ex.StackTrace);
        }
        finally
        {
            dateiInhaltPfad.Dispose();
            dateiBuchungenPfad.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Holt die nächste freie Nummer des <paramref name="mandantId"/>
    /// </summary>
    /// <param name="mandantId">Eine Id zu einem Mandanten</param>
    /// <param name="startKontonummer">Die Kontonummer ab der idealerweise gesucht werden soll</param>
    /// <param name="kontoArt">Die Art des Kontos</param>
    /// <returns></returns>
    public long GetNaechsteFreieKontonummer(int mandantId, long startKontonummer, KontoArt kontoArt = KontoArt.Ohne)
    {
        // ermittle die konto art selbst
        if (kontoArt == KontoArt.Ohne)
        {
            // A start number outside every range leaves the kind at Ohne, GetAlleKonten then
            // returns no accounts, and the start number itself comes back.
            kontoArt = InnerGetKontoArt(startKontonummer);
        }

        // lade alle konten des mandanten
        List<RwFibuKonto> konten = GetAlleKonten(mandantId, kontoArt);

        // filtere nach Konten ab der <paramref name="startKontonummer"/> und benutze distinct um doppelte zu vermeiden.
        HashSet<long> nummernBelegt = konten.Select(x => long.Parse(x.m_KontoNr)).Where(x => x >= startKontonummer).ToHashSet();

        var nummer = startKontonummer;

        while (nummernBelegt.Contains(nummer))
        {
            nummer++;
        }

        return nummer;
    }

    /// <summary>
    /// Holt die nächste freie Nummer des <paramref name="mandantId"/>
    /// </summary>
    /// <param name="mandantId">Eine Id zu einem Mandanten</param>
    /// <param name="kontoArt">Die Art des Kontos</param>
    /// <returns></returns>
    public long GetNaechsteFreieKontonummer(int mandantId, KontoArt kontoArt)
    {
        // Each case starts at the lowest number of its range and passes Ohne, so InnerGetKontoArt
        // derives the same kind again from that start: 1 gives Sachkonten, 10000 gives Debitoren,
        // 70000 gives Kreditoren. Any other kind, including Ohne, throws ArgumentException.
        switch (kontoArt)
        {
            case KontoArt.Sachkonten:
                return GetNaechsteFreieKontonummer(mandantId, 1, KontoArt.Ohne);
            case KontoArt.Debitoren:
                return GetNaechsteFreieKontonummer(mandantId, 10000, KontoArt.Ohne);
            case KontoArt.Kreditoren:
                return GetNaechsteFreieKontonummer(mandantId, 70000, KontoArt.Ohne);
            default:
                throw new ArgumentException();
        }
    }

    /// <summary>
    /// Prüft ob die gesuchte Kontonummer des Mandanten bereits vorhanden ist
    /// </summary>
    /// <param name="mandantId"></param>
    /// <param name="kontonummer"></param>
    /// <param name="kontoArt"></param>
    /// <returns></returns>
    public bool KontonummerExistiert(int mandantId, long kontonummer, KontoArt kontoArt = KontoArt.Ohne)
    {
        // True only when GetKonto finds the account in the last fiscal year. An unknown client or
        // an underivable kind also gives false.
        return !(GetKonto(mandantId, kontonummer, kontoArt) is null);
    }

    /// <summary>
    /// Maps a number to its kind by fixed ranges: 1 to 9999 is general ledger, 10000 to 69999 is
    /// debtors, and 70000 to 99999 is creditors. Zero, negative numbers and anything above 99999
    /// give Ohne, for example 100000 gives Ohne.
    /// </summary>
    private KontoArt InnerGetKontoArt(long kontoNummer)
    {
        if (kontoNummer is > 0 and <= 9999)
        {
            return KontoArt.Sachkonten;
        }
        else if (kontoNummer is >= 10000 and <= 69999)
        {
            return KontoArt.Debitoren;
        }
        else if (kontoNummer is >= 70000 and <= 99999)
        {
            return KontoArt.Kreditoren;
        }

        return KontoArt.Ohne;
    }

    #endregion Methoden
}
