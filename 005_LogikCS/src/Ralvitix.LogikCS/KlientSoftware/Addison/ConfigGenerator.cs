/*
 * Builds the text of an import control file and a matching CSV header row for an Addison record
 * object, both by reflection over the object's [Display] properties. The control file starts with
 * a fixed [FORMAT] block, adds a section chosen by the runtime type name, then lists each field as
 * "Order=Name" sorted by Order. GetCsvHeader and GetImportFelder sort by the same Order, so header
 * columns, data fields and control-file numbering line up.
 */
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.LogikCS.Exceptions;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    public class ConfigGenerator<T>
    {
        /// <summary>
        /// These four values are written as they are into the [FORMAT] block, and _SEPARATOR also
        /// joins the CSV header columns.
        /// </summary>
        private static readonly int _ERSTEIMPORZEILE = 1;
        private static readonly int _ASCI = 0;
        private static readonly string _SEPARATOR = "~";
        private static readonly int _BETRAGENGLISCH = 0;

        public static string GeneriereSteuerDateiInhalt(string ausgabePfad, T klasse)
        {
            string result = string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[FORMAT]");
            sb.AppendLine("ErsteImportZeile=" + _ERSTEIMPORZEILE);
            sb.AppendLine("ASCII=" + _ASCI);
            sb.AppendLine("SEPARATOR=" + _SEPARATOR);
            sb.AppendLine("BETRAG_ENGLISCH=" + _BETRAGENGLISCH);
            sb.AppendLine(string.Empty);

            // The switch uses the runtime type of klasse, not T, so a subclass with another name
            // reaches the default throw; a null klasse fails here.
            switch (klasse.GetType().Name)
            {
                case "AddisonBuchungssatz":
                    sb.AppendLine("[BUCHUNG]");
                    sb.AppendLine("SATZART=B");
                    break;
                case "AddisonPersonenKontenSatz":
                case "AddisonDebitorenKreditoren":
                    sb.AppendLine("[KONTO]");
                    sb.AppendLine("SATZART=K");
                    break;
                case "AddisonSachkontoSatz":
                    sb.AppendLine("[KONTO]");
                    sb.AppendLine("SATZART=K");
                    break;

                case "AddisonUnterkontosatz":
                    sb.AppendLine("[UNTERKONTO]");
                    sb.AppendLine("SATZART=UK");
                    break;

                default:
                    throw new ConfigGenerator(klasse.GetType().Name + " noch nicht implementiert");
            }

            List<OrderField> orders = new List<OrderField>();
            foreach (PropertyInfo prop in klasse.GetType().GetProperties())
            {
                // Each [Display] property needs Order set, because reading Order on an attribute
                // without it throws.
                var attr = prop.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                if (attr != null)
                    orders.Add(new OrderField() { name = attr.Name, order = attr.Order });
            }

            // OrderBy is stable, so properties with equal Order keep reflection order; Order 3
            // with Name "Betrag" becomes the line "3=Betrag".
            orders.OrderBy(x => x.order).ToList().ForEach(y => sb.AppendLine(string.Format("{0}={1}", y.order, y.name)));

            return sb.ToString();
        }

        public static string GetCsvHeader(T klasse)
        {
            string ret = string.Empty;
            List<OrderField> orders = new List<OrderField>();
            foreach (PropertyInfo prop in klasse.GetType().GetProperties())
            {
                var attr = prop.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                if (attr != null)
                    orders.Add(new OrderField() { name = attr.GetName(), order = attr.Order });
            }

            orders.OrderBy(x => x.order).ToList().ForEach(y => { ret += "\"" + y.name + "\"" + _SEPARATOR; });

            // With names A and B, ret is "A"~"B"~ and becomes "A"~"B"; with no [Display]
            // properties ret is empty and Substring throws.
            return ret.Substring(0, ret.Length - 1); // _SEPARATOR am Ende entfernen.
        }

        /// <summary>
        /// Die Felder mit [Display] in der Reihenfolge ihrer Order, wie sie die Steuerdatei nummeriert.
        /// </summary>
        public static List<PropertyInfo> GetImportFelder(T klasse)
        {
            return klasse.GetType().GetProperties()
                .Where(p => p.GetCustomAttributes(typeof(DisplayAttribute), true).Any())
                .OrderBy(p => p.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().Single().Order)
                .ToList();
        }

        /// <summary>
        /// Pairs a field's display name with its Order so the fields can be sorted before output.
        /// </summary>
        private class OrderField
        {
            public int order { get; set; } = 0;
            public string name { get; set; } = string.Empty;
        }
    }
}
