/*
 * Fetches the euro reference rate file over HTTP and turns it into a list of Wechselkurs entries,
 * optionally rebased to another currency. Both provider methods seed the list with EUR at 1.0, add
 * one entry per currency found in the XML, and then divide every value by the chosen base
 * currency's rate. GetAktuellerWaehrungsKurs loads the whole document and reads only the first
 * date block. GetAlleWaehrungsKurse streams the document and keeps only the rates under the date
 * block matching the requested day. Problems are written to the console rather than thrown, except
 * a failed download in GetAlleWaehrungsKurse.
 */
using System;
using Ralvitix.ModelsCS.Tools.EZB;
using System.Xml;
using System.Net.Http;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralvitix.LogikCS.Tools.EZB
{
  /// <summary>
  /// Has no state of its own; it only serves as the enclosing type for the provider class and its
  /// interface.
  /// </summary>
  public class WechselkursLogik
  {
    public WechselkursLogik()
    {
    }
    /// <summary>
    /// Kellerklasse als Wrapper um das EZBInterface
    /// </summary>
    public class Wechselkursanbieter : EZBWechselkursAnbieter
    {
      /// <summary>Adresse der EZB-Kursdatei (Vorgabe: EZB).</summary>
      public string KursdateiUrl { get; set; } = "http://www.ecb.europa.eu/stats/eurofxref/eurofxref-hist.xml";

      public async Task<List<Wechselkurs>> GetAktuellerWaehrungsKurs(string wechselkursWaehrungsCode, DateTime WechselkursDatum)
      {
        var konsolenFarbeWarnung = System.ConsoleColor.Red;
        // Turns console text red before any check so the warnings below show in red; the colour is
        // not reset when the method returns.
        Console.ForegroundColor = konsolenFarbeWarnung;

        // An empty code is only reported; execution continues.
        if (string.IsNullOrEmpty(wechselkursWaehrungsCode))
        {
          Console.WriteLine(wechselkursWaehrungsCode + "\r\n");
        }

        // A future date only triggers a warning and is still used as the fallback timestamp.
        if (WechselkursDatum > DateTime.UtcNow)
        {
          Console.WriteLine(string.Format("{0} darf nicht in der Zukunft liegen\r\n", WechselkursDatum));
        }

        // The file quotes every rate per euro, so EUR itself is not listed there and is seeded at
        // 1.0; this entry remains even if everything below fails.
        var wertInEuro = new List<Wechselkurs>() { new Wechselkurs() { WaehrungsCode = "EUR", Wert = 1.0m, LetzteAenderung = WechselkursDatum } };
        try
        {
          var http = new HttpClient();
          var kursStream = await http.GetStreamAsync(KursdateiUrl);

          var xml = new XmlDocument();
          // A null resolver stops the document from fetching external DTDs or entities while
          // loading.
          xml.XmlResolver = null;
          xml.Load(kursStream);

          var namensraum = new XmlNamespaceManager(xml.NameTable);
          namensraum.AddNamespace("ns", "http://www.ecb.int/vocabulary/2002-08-01/eurofxref");
          namensraum.AddNamespace("gesmes", "http://www.gesmes.org/xml/2002-08-01");
          // Selects the first day-level Cube in document order, so the requested date plays no
          // part in which day is read.
          var taeglicherKurs = xml.SelectSingleNode("gesmes:Envelope/ns:Cube/ns:Cube", namensraum);

          DateTime datumAktualisiert;
          // The time attribute must match yyyy-MM-dd exactly; otherwise the requested date stamps
          // every entry.
          if (!DateTime.TryParseExact(taeglicherKurs.Attributes["time"].Value, "yyyy-MM-dd", null, DateTimeStyles.None, out datumAktualisiert))
          {
            datumAktualisiert = WechselkursDatum;
          }

          foreach (XmlNode waehrung in taeglicherKurs.ChildNodes)
          {
            decimal wechselkurs;
            // Invariant culture means a dot is the decimal separator; a rate that fails to parse
            // skips only that currency.
            if (!decimal.TryParse(waehrung.Attributes["rate"].Value, NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out wechselkurs))
            {
              // skip
              continue;
            }
            wertInEuro.Add(new Wechselkurs() { WaehrungsCode = waehrung.Attributes["currency"].Value, Wert = wechselkurs, LetzteAenderung = datumAktualisiert });
          }
        }
        catch (Exception ex)
        {
          // Network errors and a missing Cube or attribute (which raises a null reference) all end
          // here, and the method still returns what it collected, possibly only EUR.
          Console.ForegroundColor = System.ConsoleColor.Red;
          Console.WriteLine(string.Format("{0}, EZB Wechselkursanbieter", ex));
        }

        // the wert we have is in wert in EUR, but we need to be relative to the given base currency;
        if (wechselkursWaehrungsCode.Equals("EUR", StringComparison.InvariantCultureIgnoreCase))
        {
          return wertInEuro;
        }

        var waehrungsWechselkurs = wertInEuro.FirstOrDefault(kurs => kurs.WaehrungsCode.Equals(wechselkursWaehrungsCode, StringComparison.InvariantCultureIgnoreCase));
        if (waehrungsWechselkurs == null)
        {
          Console.ForegroundColor = System.ConsoleColor.Red;
          Console.WriteLine("Die Ausgangs Wechselkurswährung wird von der EZB nicht unterstützt.");
          // An unknown base currency returns the euro-based list unchanged.
          return wertInEuro;
        }

        // Rebases each value as own rate divided by base rate, rounded to 4 places; with base USD
        // at 1.1, GBP at 0.85 becomes 0.7727 and EUR becomes 0.9091.
        return wertInEuro.Select(kurs => new Wechselkurs()
        {
          WaehrungsCode = kurs.WaehrungsCode,
          Wert = Math.Round(kurs.Wert / waehrungsWechselkurs.Wert, 4),
          LetzteAenderung = kurs.LetzteAenderung
        }).ToList();
      }
      /// <summary>
      /// Gibt den aktuell echten Wechselkurs nach der EZB zurück
      /// </summary>
      /// <param name="wechselkursWaehrungsCode">Wechselkurs Ausgangs-Währung</param>
      /// <param name="WechselkursDatum">Datum für echetn wechselkurs</param>
      /// <returns></returns>
      public async Task<List<Wechselkurs>> GetAlleWaehrungsKurse(string wechselkursWaehrungsCode, DateTime WechselkursDatum)
      {
        var konsolenFarbeWarnung = System.ConsoleColor.Red;
        Console.ForegroundColor = konsolenFarbeWarnung;
        
        if (String.IsNullOrEmpty( wechselkursWaehrungsCode)) 
        { 
           Console.WriteLine(wechselkursWaehrungsCode + "\r\n");  
        } 
        // Pruefe vorhandene Parameter
        if (WechselkursDatum > DateTime.UtcNow) 
        { 
           Console.WriteLine(string.Format("{0} darf nicht in der Zukunft liegen\r\n", WechselkursDatum));  
        }

        // Seeded EUR entry as in the other method; it is the only entry if no block matches the
        // requested day.
        var wertInEuro = new List<Wechselkurs>() { new Wechselkurs() { WaehrungsCode = "EUR", Wert = 1.0m, LetzteAenderung = WechselkursDatum } };

        //Abrufen von der ECB Site
        var http = new HttpClient();
        // The download sits outside the try, so a failed request faults the returned task instead
        // of reaching the handler below.
        var kursStream = await http.GetStreamAsync(KursdateiUrl);
        
        XmlTextReader xmlReader;
        try //Einlesen wenn vorhanden
        {
        // A forward-only reader parses the stream node by node without building a document.
        xmlReader = new XmlTextReader(kursStream);
        xmlReader.XmlResolver = null;
        // Use the date as the default response when the xml does not contain the currency given
        var gefundeneDatum = WechselkursDatum.ToString("yyyy-MM-dd");
        // Compare variable for currency
        var gefundeneWaehrung = "";
        var gefundenerWert = 0.0m;

        // Walks all nodes in order; the current date changes at each date block, so rates are kept
        // only while the matching block is open.
        while (xmlReader.Read())
        {
          // Nodes with an empty name, such as text and whitespace, are skipped.
          if (xmlReader.Name == "")
            continue;

          // After the first MoveToAttribute the reader's Name becomes the attribute's name, so
          // later passes fail the Cube check and each Cube is handled once.
          for (int i = 0; i < xmlReader.AttributeCount; i++)
          {   
            if (xmlReader.Name == "Cube")
            {
              // A Cube with one attribute is a date block; its time becomes the current date for
              // the rate Cubes that follow.
              if (xmlReader.AttributeCount == 1)
              {
                xmlReader.MoveToAttribute("time");
                gefundeneDatum = xmlReader.Value;
              }
              
              // A Cube with two attributes is a rate; it counts only when the current date string
              // equals the requested date in the same format.
              if (xmlReader.AttributeCount == 2 && gefundeneDatum == WechselkursDatum.ToString("yyyy-MM-dd") )
              {
                xmlReader.MoveToAttribute("currency");
                gefundeneWaehrung = xmlReader.Value;
                xmlReader.MoveToAttribute("rate");
                // The parse result is ignored.
                decimal.TryParse(xmlReader.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out gefundenerWert);

                // Entries without a currency code are not added.
                if (!string.IsNullOrEmpty(gefundeneWaehrung))
                {
                // Neuen Eintrag mit dem angefragten WechselkursDatum in der angefragten Währung erstellen
                wertInEuro.Add(new Wechselkurs() { WaehrungsCode = gefundeneWaehrung, Wert = gefundenerWert, LetzteAenderung = DateTime.Parse(gefundeneDatum) });
                }
                xmlReader.MoveToNextAttribute();
              }
            }
          }
        }
        }
        catch(Exception)
        {
          // Read errors are only logged; entries collected before the error are kept and rebased
          // below.
          Console.WriteLine("Waehrung kann nicht abgerufen werden!");
        }

        // the wert we have is in wert in EUR, but we need to be relative to the given base currency;
        if (wechselkursWaehrungsCode.Equals("EUR", StringComparison.InvariantCultureIgnoreCase))
        {
          return wertInEuro;
        }

        // Base lookup ignores case, so "usd" matches USD.
        var waehrungsWechselkurs = wertInEuro.FirstOrDefault(kurs => kurs.WaehrungsCode.Equals(wechselkursWaehrungsCode, StringComparison.InvariantCultureIgnoreCase));
        if (waehrungsWechselkurs == null)
        {
          Console.ForegroundColor = System.ConsoleColor.Red;
          Console.WriteLine("Die Eingangs-Wechselkurswährung wird von der EZB nicht unterstützt.");
          return wertInEuro;
        }
        
        // Same rebasing as above: each value divided by the base currency's value, rounded to 4
        // places.
        return wertInEuro.Select(kurs => new Wechselkurs()
        {
          WaehrungsCode = kurs.WaehrungsCode,
          Wert = Math.Round(kurs.Wert / waehrungsWechselkurs.Wert, 4),
          LetzteAenderung = kurs.LetzteAenderung
        }).ToList();
      }
    }
    /// <summary>
    /// Interface für einen Anbieter von Wechselkursen 
    /// </summary>
    public interface EZBWechselkursAnbieter
    {
        /// <summary>
        /// Holt die Wechselkurse die aktuell gültig sein sollten
        /// </summary>
        /// <returns></returns>
        Task<List<Wechselkurs>> GetAktuellerWaehrungsKurs(string wechselkursWaehrungsCode, DateTime WechselkursDatum);
        /// <summary>
        /// gibt die historischen Wechselkurse für alle von der EZB unterstützt Währungen zurück
        /// </summary>
        /// <returns></returns>
        Task<List<Wechselkurs>> GetAlleWaehrungsKurse(string wechselkursWaehrungsCode, DateTime WechselkursDatum);
    }
  }
}
