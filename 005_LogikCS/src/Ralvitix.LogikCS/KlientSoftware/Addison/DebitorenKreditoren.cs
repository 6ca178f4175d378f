/*
 * Imports debtor and creditor master records into the Addison accounting software through its COM
 * interop objects. The constructor runs Init and then Import on an STA thread. Init picks the
 * client (Mandant) object, and Import uses it and clears it afterwards. Import writes a config
 * file and a CSV file that share one GUID name into the source file's directory. It hands both to
 * the Addison booking import, copies the error descriptions and line counts into Daten, and then
 * deletes the two files.
 */
#region using

using System;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel.DataAnnotations;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

#endregion

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
  /// <summary>
  /// Zum Import von Debitoren/Kreditoren 
  /// </summary>
  public class DebitorenKreditoren : Connect, IImportToKlientSoftware
  {

    #region Konstruktor

    public DebitorenKreditoren(Container daten) : base(daten)
    {
      // COM automation objects are commonly bound to single-threaded apartments, so both steps run
      // together on one STA thread instead of the caller's thread.
      ThreadHelfer.RunInSTAThread(() =>
      {
        Init();
        Import();
      });
    }


    #endregion

    #region Methoden

    public void Init()
    {
      // With no records there is nothing to import, so _mandant stays unset; Import checks the
      // same condition before it touches _mandant.
      if (Daten.AddisonBuchungsaetzeDebitorenKreditoren.Count == 0) return;

      dynamic mandanten = _addisonConnection.GetMandanten;
      // int.Parse throws if the client number from the DATEV header is not numeric, before the
      // null check below is reached.
      _mandant          = _addisonConnection.GetMandant[int.Parse(Daten.DatevHeader.Mandantennummer)];
      if (_mandant == null) throw new Exception(GetType().Namespace + "." + GetType().Name + ": Mandant (" + Daten.DatevHeader.Mandantennummer + ") konnte nicht gewaehlt werden.");
    }


    /// <summary>
    /// Import der Daten
    /// </summary>
    public void Import()
    {
      if (Daten.AddisonBuchungsaetzeDebitorenKreditoren.Count == 0) return;

      // The GUID without hyphens gives 32 hex characters, so the .cfg and .csv files of one run
      // get matching names that do not collide with another run.
      string guid = Guid.NewGuid().ToString().Replace("-", string.Empty);
      string configDateiInhalt, configDatei, csvInhalt, csvDatei, rueckgabewert;
      dynamic addisonInterOpBuchungsDatei, addisonInterOpProjekt;
      object importErgebnis;
        
      string meldung       = string.Empty;
      int    rueckgabezeile = 0;

      try
      {
        // The control file and the CSV columns both come from ConfigGenerator over the same
        // AddisonDebitorenKreditoren model type.
        configDateiInhalt = ConfigGenerator<AddisonDebitorenKreditoren>.GeneriereSteuerDateiInhalt(Daten.DateiInfo.DirectoryName, new AddisonDebitorenKreditoren());
        configDatei       = Path.Combine(Daten.DateiInfo.DirectoryName!, guid + ".cfg");
        // The config and the CSV are written with the same Daten.Encoding.
        File.WriteAllText(configDatei, configDateiInhalt, Daten.Encoding);

        csvInhalt = GetAddisonCsvContent().ToString();
        csvDatei  = Path.Combine(Daten.DateiInfo.DirectoryName!, guid + ".csv");
        File.WriteAllText(csvDatei, csvInhalt, Daten.Encoding);

        // 1. Schritt - Stammdatenimport Debitoren und Kreditoren starten
        dynamic? projekt = _mandant.GetFibuProject();

        // Without a Fibu project no import runs, but the temporary files are still written and
        // then deleted below.
        if (projekt != null)
        {
          addisonInterOpProjekt = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");
          addisonInterOpProjekt.AttachMandantenNr(_mandant.m_MandantenNr);

          // 2. Schritt - Buchungsstapelimport starten
          addisonInterOpBuchungsDatei                  = _afibuInterOp.CreateInstance("afibu.RwBuchungsImportClass");
          addisonInterOpBuchungsDatei.str_ConfigDatei  = configDatei;
          addisonInterOpBuchungsDatei.strImportDatei   = csvDatei;
          addisonInterOpBuchungsDatei.DefaultBuchungsstapelName = Daten.DatevHeader.Bezeichnung;
          addisonInterOpBuchungsDatei.str_BuchungsText = Daten.DatevHeader.Bezeichnung;
          addisonInterOpBuchungsDatei.m_SichernUndLoeschen = false;
          addisonInterOpBuchungsDatei.str_ImportVariante   = "Addison";

          // The raw result of StartImport is only logged as a Warnung entry; it does not decide
          // the control flow.
          importErgebnis = addisonInterOpBuchungsDatei.StartImport(
            _mandant.m_MandantenNr,
            csvDatei);

          Daten.ImportLogging.Add(new ImportRueckmeldung {
                                                           Fehler       = FehlerArten.Warnung,
                                                           Meldung      = string.Format("StartImport(Mandant={0}, CSV={1}) = {2}",
                                                                                          (object)_mandant.m_MandantenNr,
                                                                                          Path.GetFileName(csvDatei),
                                                                                          importErgebnis),
                                                           Rueckmeldung = string.Empty,
                                                           Zeilennummer = 0
                                                         });

          // FirstErrorDescription returns the first error text and fills meldung and
          // rueckgabezeile through out parameters; a null result means there is no entry and
          // nothing is logged.
          rueckgabewert = addisonInterOpBuchungsDatei.FirstErrorDescription(out meldung, out rueckgabezeile);

          if (rueckgabewert is not null)
          {
            // This first entry becomes Fehler if its text contains "Fehler" in any letter case,
            // and Warnung otherwise.
            Daten.ImportLogging.Add(new ImportRueckmeldung {
                                                             Fehler       = rueckgabewert.IndexOf("Fehler", StringComparison.OrdinalIgnoreCase) >= 0 ? FehlerArten.Fehler : FehlerArten.Warnung,
                                                             Meldung      = meldung,
                                                             Rueckmeldung = rueckgabewert,
                                                             Zeilennummer = rueckgabezeile
                                                           });

            // Later entries are read with NextErrorDescription until it returns an empty text. The
            // break prevents that final empty result from being logged. Here a case-sensitive
            // "Fehler" match is classed Fatal.
            while (!string.IsNullOrEmpty(rueckgabewert))
            {
              rueckgabewert = addisonInterOpBuchungsDatei.NextErrorDescription(out meldung, out rueckgabezeile);
              if (string.IsNullOrEmpty(rueckgabewert)) break;

              Daten.ImportLogging.Add(new ImportRueckmeldung {
                                                               Fehler       = rueckgabewert.Contains("Fehler") ? FehlerArten.Fatal : FehlerArten.Warnung,
                                                               Meldung      = meldung,
                                                               Rueckmeldung = rueckgabewert,
                                                               Zeilennummer = rueckgabezeile
                                                             });
            }
          }

          int anzahlZeilen = 0, anzahlImporte = 0;

          if (addisonInterOpBuchungsDatei.AnzahlImportierteZeilen > 0)
          {
            // For example, 5 imported lines give anzahlZeilen 5 and anzahlImporte 4, because one
            // line is not counted as an import.
            anzahlImporte = ((int)addisonInterOpBuchungsDatei.AnzahlImportierteZeilen) - 1;
            anzahlZeilen  = addisonInterOpBuchungsDatei.AnzahlImportierteZeilen;
          }

          // These counters add onto the totals that already sit in the shared Daten object.
          Daten.ImportCounter        += anzahlImporte;
          Daten.ImportCounterZeilen  += anzahlZeilen;
          Daten.ImportLogging.Add(new ImportRueckmeldung {
                                                           Fehler       = FehlerArten.Warnung,
                                                           Meldung      = $"AnzahlImportierteZeilen={anzahlZeilen}, abgeleitete Importe={anzahlImporte}",
                                                           Rueckmeldung = string.Empty,
                                                           Zeilennummer = 0
                                                         });

          // Dropping these references leaves the interop objects unreferenced once the import is
          // finished.
          addisonInterOpBuchungsDatei = null;

          addisonInterOpProjekt       = null;
          projekt                     = null;
        }

        // Deletion is reached only when nothing above threw.
        File.Delete(configDatei);
        File.Delete(csvDatei);
      }
      catch (Exception ex)
      {
        LogException("Fehler beim Import der Debitoren/Kreditoren", ex, FehlerArten.Fatal);

        // After logging as Fatal, the exception is rethrown, so it reaches the constructor's
        // caller and the reset of _mandant below is skipped.
        throw;
      }

      _mandant = null;
    }


    /// <summary>
    /// Erstelle den Dateinhalt der CSV
    /// </summary>
    private StringBuilder GetAddisonCsvContent()
    {
      StringBuilder csvContent = new StringBuilder();

      foreach (var buchung in Daten.AddisonBuchungsaetzeDebitorenKreditoren)
      {
        string wert = string.Empty;

        // Each property returned by GetImportFelder becomes one quoted column, in the order the
        // properties are returned.
        foreach (var prop in ConfigGenerator<AddisonDebitorenKreditoren>.GetImportFelder(buchung))
        {
          wert += $"\"{prop.GetValue(buchung)}\"~";
        }

        // Joining a one-element array returns wert unchanged. For fields A and B the line is
        // therefore "A"~"B"~ with a trailing separator.
        csvContent.AppendLine(string.Join("~", new[] { wert }));
      }

      return csvContent;
    }

    #endregion
  }
}
