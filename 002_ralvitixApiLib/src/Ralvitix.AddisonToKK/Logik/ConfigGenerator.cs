/*
 * Builds Addison import metadata for T by reflection: the text of a control file, and a CSV header
 * line. The control file has a fixed [FORMAT] block, a record-type section and one Order=Name line
 * per annotated property. Both methods keep only properties that carry a DisplayAttribute and sort
 * them by its Order, so control-file field numbers and header column order follow the same rule.
 * The record type comes from the interfaces T implements, or from T being AddisonBuchungssatz. A
 * type matching none of these makes GeneriereSteuerDateiInhalt throw AddisonToKkException.
 */
using Ralvitix.AddisonToKK.Models.Import;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ralvitix.AddisonToKK.Logik
{
    /// <summary>
    /// Diese Klasse generiert die Steuerdatei für den Addison-Import automatisch
    /// anhand der vorhandenen, öffentlichen Eigenschaften. 
    /// 
    /// Objekt-Properties müssen mit [Display(Name = ..., Order = x)] annotiert sein,
    /// um als Feld erkannt und geschrieben zu werden.
    /// 
    /// Es muss vorher das jeweilige Interface implementiert werden.
    /// </summary>
    /// <typeparam name="T">Klasse des Objekts, welches übergeben werden soll-
    /// muss mit einem Import-Interface (IKontoImport, IBuchungImport, IUnterkontoImport)
    /// implementiert werden.</typeparam>
    public class ConfigGenerator<T>
    {
        /// <summary>
        /// These values fill the [FORMAT] block, and _SEPARATOR is also the column separator in
        /// GetCsvHeader, so the control file and the header use the same delimiter.
        /// </summary>
        private static readonly int _ERSTEIMPORZEILE = 1;
        private static readonly int _ASCI = 0;
        private static readonly string _SEPARATOR = "~";
        private static readonly int _BETRAGENGLISCH = 0;

        /// <summary>
        /// Pairs a Display name with its Order so the fields can be sorted before they are written.
        /// </summary>
        private class OrderField
        {
            public int order { get; set; } = 0;
            public string name { get; set; } = string.Empty;
        }

        public static string GeneriereSteuerDateiInhalt()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[FORMAT]");
            sb.AppendLine("ErsteImportZeile=" + _ERSTEIMPORZEILE);
            sb.AppendLine("ASCII=" + _ASCI);
            sb.AppendLine("SEPARATOR=" + _SEPARATOR);
            sb.AppendLine("BETRAG_ENGLISCH=" + _BETRAGENGLISCH);
            sb.AppendLine();

            // The checks run in this order, so a type implementing several import interfaces gets
            // only the first matching section; for example, IKontoImport wins over IBuchungImport.
            Type[] interfaces = typeof(T).GetInterfaces();
            if (interfaces.Contains(typeof(IKontoImport)))
            {
                sb.AppendLine("[KONTO]");
                sb.AppendLine("SATZART=K");
            }
            // AddisonBuchungssatz (Ralvitix.ModelsCS) ist die Buchungszeile; 003 kennt IBuchungImport nicht.
            else if (interfaces.Contains(typeof(IBuchungImport)) || typeof(T) == typeof(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz))
            {
                sb.AppendLine("[BUCHUNG]");
                sb.AppendLine("SATZART=B");
            }
            else if (interfaces.Contains(typeof(IUnterkontoImport)))
            {
                sb.AppendLine("[UNTERKONTO]");
                sb.AppendLine("SATZART=UK");
            }
            else
            {
                throw new AddisonToKkException(typeof(T).Name + " implementiert keins der ImportInterfaces IKontoImport, IBuchungImport oder IUnterkontoImport");
            }

            List<OrderField> feldnamen = new List<OrderField>();

            foreach (var item in typeof(T).GetProperties())
            {
                // Properties without a DisplayAttribute are skipped, and each kept attribute needs
                // Order set, because reading DisplayAttribute.Order throws when it was never
                // assigned.
                var atts = item.GetCustomAttributes(typeof(DisplayAttribute), true)
                    .Cast<DisplayAttribute>()
                    .SingleOrDefault();
                if (atts != null)
                    feldnamen.Add(new OrderField() { name = atts.Name, order = atts.Order });
            }

            feldnamen.OrderBy(x => x.order).ToList().ForEach(y => sb.AppendLine(string.Format("{0}={1}", y.order, y.name)));

            return sb.ToString();
        }

        /// <summary>
        /// Reads the runtime type of klasse, not typeof(T), so a derived instance adds its own
        /// annotated properties; klasse must not be null, since GetType is called on it.
        /// </summary>
        public static string GetCsvHeader(T klasse)
        {
            string ret = string.Empty;
            List<OrderField> feldnamen = new List<OrderField>();

            foreach (var item in klasse.GetType().GetProperties())
            {
                var atts = item.GetCustomAttributes(typeof(DisplayAttribute), true)
                    .Cast<DisplayAttribute>()
                    .SingleOrDefault();
                // GetName resolves a localized text when a ResourceType is set, whereas the
                // control file writes Name as it stands.
                if (atts != null)
                    feldnamen.Add(new OrderField() { name = atts.GetName(), order = atts.Order });
            }

            feldnamen.OrderBy(x => x.order).ToList().ForEach(y =>
            {
                ret += "\"" + y.name + "\"" + _SEPARATOR;
            });

            // Each name is quoted and followed by the separator, and the trailing separator is cut
            // off here. For example, names A and B give "A"~"B", and a type with no annotated
            // properties gives an empty string.
            return ret.Length > 0 ? ret.Substring(0, ret.Length - 1) : ret;
        }
    }
}
