/*
 * Writes import configuration files and header rows for Addison record classes, using reflection
 * over properties that carry a DisplayAttribute. MakeConfig checks the target folder and writes a
 * fixed [FORMAT] section. It then picks a section by the runtime class name and writes one
 * "order=name" line per attributed property, sorted by Order. The .cfg file goes into the folder,
 * and its path is returned. GetHeaderZeile builds one separator-joined line of the same display
 * names, using the same separator constant as the [FORMAT] section.
 */
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.LogikCS.Addison
{
    /// <summary>
    /// T is not constrained, so any type compiles. Only the four class names matched in MakeConfig
    /// produce a record section; every other type gets just the [FORMAT] section.
    /// </summary>
    public class AddisonImportConfigGenerator<T>
    {
        /// <summary>
        /// Generiert die Cfg-Datei, welche im zu importierenden Pfad liegen muss
        /// </summary>
        /// <param name="klasse"></param>
        /// <param name="ausgabePfad"></param>
        /// <returns></returns>
        public string MakeConfig(T klasse, string ausgabePfad, string ausgabeName = "")
        {

            // The folder must already exist; a null lookup aborts with CsvToAddisonParserException
            // before anything is written.
            if (Tools.OrdnerUndDateien.GetDirectoryInfoFromDirectory(ausgabePfad) == null) throw new CsvToAddisonParserException("Ausgabe-Pfad " + ausgabePfad + " existiert nicht");

            // The file name is later appended by plain string concatenation, so a trailing
            // backslash is needed. For example, "C:\imp" plus "abc" becomes "C:\imp\abc.cfg".
            if (!ausgabePfad.EndsWith(@"\")) ausgabePfad += @"\";

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[FORMAT]");
            sb.AppendLine("ErsteImportZeile=" + _ERSTEIMPORZEILE.ToString());
            sb.AppendLine("ASCII=" + _ASCI.ToString());
            sb.AppendLine("SEPARATOR=" + _SEPARATOR);
            sb.AppendLine("BETRAG_ENGLISCH=" + _BETRAGENGLISCH.ToString());
            sb.AppendLine(string.Empty);

            List<_OrderFields> orderFields = new List<_OrderFields>();

            // The switch uses the runtime type's simple name, not T. A subclass with a different
            // name falls through to default.
            switch (klasse.GetType().Name ?? "")
            {
                case "AddisonBuchungssatz":
                    sb.AppendLine("[BUCHUNG]");
                    // The Satzart member name is uppercased, so Satzart.B is written as
                    // "SATZART=B".
                    sb.AppendLine("SATZART=" + Satzart.B.ToString().ToUpper());
                    foreach (PropertyInfo propertyInfo in klasse.GetType().GetProperties())
                    {
                        // Only properties with a DisplayAttribute are included; the search also
                        // looks at inherited attributes.
                        DisplayAttribute? attribute = propertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                        if (attribute is not null)
                        {
                            // GetOrder returns null when Order is not set, and .Value then throws
                            // InvalidOperationException. Every attributed property therefore needs
                            // an explicit Order.
                            orderFields.Add(new() { order = attribute.GetOrder().Value, name = attribute.GetName() });
                        }
                    }
                    // For example, Display(Name="Konto", Order=2) and Display(Name="Datum",
                    // Order=1) give the lines "1=Datum" and "2=Konto".
                    foreach (var x in orderFields.OrderBy(x => x.order))
                    {
                        sb.AppendLine(x.order.ToString() + "=" + x.name);
                    }
                    break;

                // Personal accounts and general ledger accounts produce identical output: a
                // [KONTO] section with SATZART=K and their own fields.
                case "AddisonPersonenKontenSatz":
                    sb.AppendLine("[KONTO]");
                    sb.AppendLine("SATZART=" + Satzart.K.ToString().ToUpper());
                    foreach (PropertyInfo propertyInfo in klasse.GetType().GetProperties())
                    {
                        DisplayAttribute? attribute = propertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                        if (attribute is not null)
                        {
                            orderFields.Add(new() { order = attribute.GetOrder().Value, name = attribute.GetName() });
                        }
                    }
                    foreach (var x in orderFields.OrderBy(x => x.order))
                    {
                        sb.AppendLine(x.order.ToString() + "=" + x.name);
                    }
                    break;

                case "AddisonSachkontoSatz":
                    sb.AppendLine("[KONTO]");
                    sb.AppendLine("SATZART=" + Satzart.K.ToString().ToUpper());
                    foreach (PropertyInfo propertyInfo in klasse.GetType().GetProperties())
                    {
                        DisplayAttribute? attribute = propertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                        if (attribute is not null)
                        {
                            orderFields.Add(new() { order = attribute.GetOrder().Value, name = attribute.GetName() });
                        }
                    }
                    foreach (var x in orderFields.OrderBy(x => x.order))
                    {
                        sb.AppendLine(x.order.ToString() + "=" + x.name);
                    }
                    break;

                case "AddisonUnterkontosatz":
                    sb.AppendLine("[UNTERKONTO]");
                    sb.AppendLine("SATZART=" + Satzart.UK.ToString().ToUpper());
                    foreach (PropertyInfo propertyInfo in klasse.GetType().GetProperties())
                    {
                        DisplayAttribute? attribute = propertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                        if (attribute is not null)
                        {
                            orderFields.Add(new() { order = attribute.GetOrder().Value, name = attribute.GetName() });
                        }
                    }
                    foreach (var x in orderFields.OrderBy(x => x.order))
                    {
                        sb.AppendLine(x.order.ToString() + "=" + x.name);
                    }
                    break;

                default:
                    break;
            }

            sb.AppendLine(string.Empty);

            // Without a name, a GUID with its hyphens removed is used, giving 32 hex characters,
            // so repeated calls do not overwrite each other.
            if (string.IsNullOrEmpty(ausgabeName))
            {
                ausgabeName = Guid.NewGuid().ToString().Replace("-", string.Empty);
            }
            var path = ausgabePfad + ausgabeName + ".cfg";
            if (sb.Length > 0) Tools.OrdnerUndDateien.SchreibeTextInDatei(path, sb.ToString());


            return path;
        }

        /// <summary>
        /// Wraps each display name in the hk marker and appends the separator after each one. For
        /// names A and B, the result is hk A hk ~ hk B hk.
        /// </summary>
        public string GetHeaderZeile(T klasse)
        {
            string header = string.Empty;

            List<_OrderFields> orderFields = new List<_OrderFields>();

            var hk = Strings.vbHochkommaDoppelt;

            foreach (PropertyInfo propertyInfo in klasse.GetType().GetProperties())
            {
                DisplayAttribute? attribute = propertyInfo.GetCustomAttributes(typeof(DisplayAttribute), true).Cast<DisplayAttribute>().SingleOrDefault();
                
                if (attribute is not null)
                {
                    // Only the name is filled in here; order keeps its default value of 0.
                    orderFields.Add(new() { name = attribute.GetName()});
                }

            }

            foreach (var x in orderFields.OrderBy(x => x.order))
            {
                // Each column contributes exactly one trailing separator character, which the
                // return statement relies on.
                header += string.Format("{0}{1}{2}{3}", hk, x.name, hk, _SEPARATOR);
            }

            ///Das letzte abschließende Trennzeichen entfernen
            return header.Substring(0, header.Length - 1);
        }

        #region private declarations
        /// <summary>
        /// These four constants are written verbatim into the [FORMAT] section, and _SEPARATOR also
        /// joins the header columns.
        /// </summary>
        private const int _ERSTEIMPORZEILE = 1;
        private const int _ASCI = 0;
        /// <summary>
        /// The separator must stay a single character, because GetHeaderZeile removes exactly one
        /// trailing character.
        /// </summary>
        private const string _SEPARATOR = "~";
        private const int _BETRAGENGLISCH = 0;

        /// <summary>
        /// Holds one property's display order and name so that the collected entries can be sorted
        /// before output.
        /// </summary>
        private class _OrderFields
        {
            public int order;
            public string name;
        }

        #endregion

    }
}
