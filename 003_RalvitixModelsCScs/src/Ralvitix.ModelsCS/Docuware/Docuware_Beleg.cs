/*
 * Holds the index values of one document record as strings and turns them into an XML control file
 * that names the document and fills its fields. The constructor sets every value except DATEINAME
 * to a default, creates a 32-character ID from a GUID and builds the character table that ESCapen
 * reads. DWControl takes the skeleton from DWControl_vorlage, reformats the period and date
 * values, escapes each value and puts it into its placeholder. Archivieren then copies the source
 * file under the ID and writes the finished control file beside it, so DATEINAME must be set
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvitix.ModelsCS.Docuware
{   
    /// <summary>
    /// Each instance builds its own escape table and its own ID in the constructor, so instances
    /// share no state.
    /// </summary>
    public class Docuware_Beleg
    {
        /// <summary>
        /// Backing fields; _DOKUMENTID is set once by the constructor and can be changed afterwards
        /// only through DOKUMENTID1.
        /// </summary>
        private string _DOKUMENTID;
        private string _Kontoname;
        private string _GEGENKONTONAME;
        public string DATEINAME { get; set; }       // dateiname habe ich in RECHNUNGSNUMMER (im Ralvitix) abgelegt (auch nummer mit .PDF anenden)
        public string MANDANTENNUMMER { get; set; }
        public virtual string MANDANTENNAME { get; set; }
        public string BEZEICHNUNG_BETREFF { get; set; }
        public string BEREICH { get; set; }
        public string BEARBEITUNGSSTATUS { get; set; }
        public string SACHBEARBEITER { get; set; }
        public string JAHR { get; set; }
        /// <summary>
        /// PERIODE and PERIODE_BIS are expected as yyyyMMdd text of at least eight characters, or
        /// blank; Periodendatum turns them into dd.MM.yyyy when DWControl runs.
        /// </summary>
        public string PERIODE { get; set; }
        public string PERIODE_BIS { get; set; }
        /// <summary>
        /// Expected as dd.MM.yyyy text; DWControl rewrites values of ten or more characters through
        /// XmLDatum, and shorter ones pass unchanged.
        /// </summary>
        public string DOKUMENTDATUM { get; set; }
        public string NOTIZ { get; set; }
        public string WEITERE_NOTIZ { get; set; }
        // zusätzlich Dokument id aus dem Ralvitix einfügen
        public string DOKUMENTID { get { return _DOKUMENTID; } }
        private string _HANDAKTE;
        /// <summary>
        /// Accepts only Ja, Prüfen or Nein in any letter case and stores them in a fixed spelling,
        /// e.g. "prüfen" is stored as "Prüfen". Any other text is ignored and the previous value
        /// stays, starting from Nein; a null value throws because ToUpper is called on it.
        /// </summary>
        public string HANDAKTE
        {
            get { return _HANDAKTE; }
            set
            {
                if (value.ToUpper() == "JA") _HANDAKTE = "Ja";
                else
                    if (value.ToUpper() == "PRÜFEN") _HANDAKTE = "Prüfen";
                else
                    if (value.ToUpper() == "NEIN") _HANDAKTE = "Nein";
            }
        }    
        // evtl. auch Betrag
        public string BETRAG { get; set; }
        // evtl. auch Konto
        public string KONTO { get; set; }
        /// <summary>
        /// Like MANDANTENNAME and GEGENKONTONAME this is virtual, and the constructor assigns it
        /// through the property, so an overriding setter already runs during base construction,
        /// before the derived constructor body.
        /// </summary>
        public virtual string KONTONAME { get { return _Kontoname; } set { _Kontoname = value; } }
        // evtl. auch Gegenkonto
        public string GEGENKONTO { get; set; }
        public virtual string GEGENKONTONAME { get { return _GEGENKONTONAME; } set { _GEGENKONTONAME = value; } }
        // evtl. auch Belegnummer2
        public string BELEGNUMMER2 { get; set; }
        // evtl. auch Kost
        public string KOST { get; set; }
        // evtl. auch Kost2
        public string KOST2 { get; set; }
        // evtl. auch USTID
        public string USTID { get; set; }
        // evtl. auch Belegdatum
        public string BELEGDATUM { get; set; }
        /// <summary>
        /// The only setter for the ID: changing it changes the DOKUMENTID field, the names of both
        /// files Archivieren writes and the text from Dokumentenlink.
        /// </summary>
        public string DOKUMENTID1 { get { return _DOKUMENTID; } set { _DOKUMENTID = value; } }

        /// <summary>
        /// Lets callers replace the quote character that DWControl_vorlage puts around every
        /// attribute value; it is read each time the skeleton is built.
        /// </summary>
        public string VbHochKomma1 { get { return vbHochKomma; } set { vbHochKomma = value; } }
        private string vbHochKomma = "\"";
        /// <summary>
        /// Field initializers have already created _escapeZeichen and vbHochKomma when this body
        /// runs. Dictionary.Add throws on a repeated key, so each character may appear only once in
        /// the table below.
        /// </summary>
        public Docuware_Beleg()
        {
            // escapes die XML Probleme verursachen können.
            #region escapezeichen
            _escapeZeichen.Add("Ä", "&Auml;");
            // Most entries serve only as markers: ESCapen writes their entity name only for the
            // four XML characters and emits a decimal reference for every other key, e.g. ä
            // becomes &#228;.
            _escapeZeichen.Add("ä", "&auml;");
            _escapeZeichen.Add("Ë", "&Euml;");
            _escapeZeichen.Add("ë", "&euml;");
            _escapeZeichen.Add("Ï", "&Iuml;");
            _escapeZeichen.Add("ï", "&iuml;");
            _escapeZeichen.Add("Ö", "&Ouml;");
            _escapeZeichen.Add("ö", "&ouml;");
            _escapeZeichen.Add("Ü", "&Uuml;");
            _escapeZeichen.Add("ü", "&uuml;");
            _escapeZeichen.Add("Ÿ", "&Yuml;");
            _escapeZeichen.Add("ÿ", "&yuml;");
            // These four are the entries written by name; XML knows them without a DTD, and
            // escaping them keeps a value from closing the double-quoted attribute or opening a
            // tag.
            _escapeZeichen.Add("&", "&amp;");
            _escapeZeichen.Add("\"", "&quot;");
            _escapeZeichen.Add("<", "&lt;");
            _escapeZeichen.Add(">", "&gt;");
            _escapeZeichen.Add("ß", "&szlig;");
            _escapeZeichen.Add("©", "&copy;");
            _escapeZeichen.Add("®", "&reg;");
            _escapeZeichen.Add("™", "&trade;");
            _escapeZeichen.Add("«", "&laquo;");
            _escapeZeichen.Add("»", "&raquo;");
            _escapeZeichen.Add("•", "&bull;");
            _escapeZeichen.Add("·", "&middot;");
            _escapeZeichen.Add("¨", "&uml;");
            _escapeZeichen.Add("…", "&hellip;");
            _escapeZeichen.Add("¡", "&iexcl;");
            _escapeZeichen.Add("¿", "&iquest;");
            _escapeZeichen.Add("¦", "&brvbar;");
            _escapeZeichen.Add("§", "&sect;");
            _escapeZeichen.Add("º", "&ordm;");
            _escapeZeichen.Add("ª", "&ordf;");
            _escapeZeichen.Add("¯", "&macr;");
            _escapeZeichen.Add("¶", "&para;");
            _escapeZeichen.Add("†", "&dagger;");
            _escapeZeichen.Add("‡", "&Dagger;");
            _escapeZeichen.Add("°", "&deg;");
            _escapeZeichen.Add("¢", "&cent;");
            _escapeZeichen.Add("€", "&euro;");
            _escapeZeichen.Add("£", "&pound;");
            _escapeZeichen.Add("¤", "&curren;");
            _escapeZeichen.Add("¥", "&yen;");
            _escapeZeichen.Add("ƒ", "&fnof;");
            _escapeZeichen.Add("±", "&plusmn;");
            _escapeZeichen.Add("÷", "&divide;");
            _escapeZeichen.Add("×", "&times;");
            _escapeZeichen.Add("√", "&radic;");
            _escapeZeichen.Add("∫", "&int;");
            _escapeZeichen.Add("¹", "&sup1;");
            _escapeZeichen.Add("²", "&sup2;");
            _escapeZeichen.Add("³", "&sup3;");
            _escapeZeichen.Add("´", "&acute;");
            _escapeZeichen.Add("‰", "&permill;");
            _escapeZeichen.Add("µ", "&micro;");
            _escapeZeichen.Add("¬", "&not;");
            _escapeZeichen.Add("½", "&frac12;");
            _escapeZeichen.Add("¼", "&frac14;");
            _escapeZeichen.Add("¾", "&frac34;");
            _escapeZeichen.Add("À", "&Agrave;");
            _escapeZeichen.Add("Á", "&Aacute;");
            _escapeZeichen.Add("Â", "&Acirc;");
            _escapeZeichen.Add("Ã", "&Atilde;");
            _escapeZeichen.Add("Å", "&Aring;");
            _escapeZeichen.Add("Æ", "&AElig;");
            _escapeZeichen.Add("Ç", "&Ccedil;");
            _escapeZeichen.Add("È", "&Egrave;");
            _escapeZeichen.Add("É", "&Eacute;");
            _escapeZeichen.Add("Ê", "&Ecirc;");
            _escapeZeichen.Add("Ì", "&Igrave;");
            _escapeZeichen.Add("Í", "&Iacute;");
            _escapeZeichen.Add("Î", "&Icirc;");
            _escapeZeichen.Add("Ð", "&ETH;");
            _escapeZeichen.Add("Ñ", "&Ntilde;");
            _escapeZeichen.Add("Ò", "&Ograve;");
            _escapeZeichen.Add("Ó", "&Oacute;");
            _escapeZeichen.Add("Ô", "&Ocirc;");
            _escapeZeichen.Add("Õ", "&Otilde;");

            _escapeZeichen.Add("Ø", "&Oslash;");
            _escapeZeichen.Add("Œ", "&OElig;");

            _escapeZeichen.Add("Ù", "&Ugrave;");
            _escapeZeichen.Add("Ú", "&Uacute;");
            _escapeZeichen.Add("Û", "&Ucirc;");

            _escapeZeichen.Add("Ý", "&Yacute;");
            _escapeZeichen.Add("Þ", "&THORN;");

            _escapeZeichen.Add("à", "&agrave;");
            _escapeZeichen.Add("á", "&aacute;");
            _escapeZeichen.Add("â", "&acirc;");

            _escapeZeichen.Add("ã", "&atilde;");
            _escapeZeichen.Add("å", "&aring;");
            _escapeZeichen.Add("æ", "&aelig;");

            _escapeZeichen.Add("ç", "&ccedil;");
            _escapeZeichen.Add("è", "&egrave;");
            _escapeZeichen.Add("é", "&eacute;");

            _escapeZeichen.Add("ê", "&ecirc;");
            _escapeZeichen.Add("ì", "&igrave;");
            _escapeZeichen.Add("í", "&iacute;");

            _escapeZeichen.Add("î", "&icirc;");
            _escapeZeichen.Add("ð", "&eth;");
            _escapeZeichen.Add("ñ", "&ntilde;");

            _escapeZeichen.Add("ò", "&ograve;");
            _escapeZeichen.Add("ó", "&oacute;");
            _escapeZeichen.Add("ô", "&ocirc;");
            _escapeZeichen.Add("õ", "&otilde;");

            _escapeZeichen.Add("ø", "&oslash;");
            _escapeZeichen.Add("œ", "&oelig;");

            _escapeZeichen.Add("ù", "&ugrave;");
            _escapeZeichen.Add("ú", "&uacute;");
            _escapeZeichen.Add("û", "&ucirc;");

            _escapeZeichen.Add("ý", "&yacute;");
            _escapeZeichen.Add("þ", "&thorn;");

            _escapeZeichen.Add("Š", "&Scaron;");
            _escapeZeichen.Add("š", "&scaron;");

            _escapeZeichen.Add("Č", "&Ccaron;");
            _escapeZeichen.Add("č", "&ccaron;");

            _escapeZeichen.Add("Γ", "&Gamma;");
            _escapeZeichen.Add("Δ", "&Delta;");
            _escapeZeichen.Add("Θ", "&Theta;");
            _escapeZeichen.Add("Λ", "&Lambda;");
            _escapeZeichen.Add("Ξ", "&Xi;");
            _escapeZeichen.Add("Π", "&Pi;");
            _escapeZeichen.Add("Σ", "&Sigma;");
            _escapeZeichen.Add("Φ", "&Phi;");
            _escapeZeichen.Add("Χ", "&Chi;");
            _escapeZeichen.Add("Ψ", "&Psi;");
            _escapeZeichen.Add("Ω", "&Omega;");
            _escapeZeichen.Add("α", "&alpha;");
            _escapeZeichen.Add("β", "&beta;");
            _escapeZeichen.Add("γ", "&gamma;");
            _escapeZeichen.Add("δ", "&delta;");
            _escapeZeichen.Add("ε", "&epsilon;");
            _escapeZeichen.Add("ζ", "&zeta;");
            _escapeZeichen.Add("η", "&eta;");
            _escapeZeichen.Add("θ", "&theta;");
            _escapeZeichen.Add("ι", "&iota;");
            _escapeZeichen.Add("κ", "&kappa;");
            _escapeZeichen.Add("λ", "&lambda;");
            _escapeZeichen.Add("μ", "&mu;");
            _escapeZeichen.Add("ν", "&nu;");
            _escapeZeichen.Add("ξ", "&xi;");
            _escapeZeichen.Add("ο", "&omicron;");
            _escapeZeichen.Add("π", "&pi;");
            _escapeZeichen.Add("ρ", "&rho;");
            _escapeZeichen.Add("ς", "&sigmaf;");
            _escapeZeichen.Add("σ", "&sigma;");
            _escapeZeichen.Add("τ", "&tau;");
            _escapeZeichen.Add("υ", "&upsilon;");
            _escapeZeichen.Add("φ", "&phi;");
            _escapeZeichen.Add("χ", "&chi;");
            _escapeZeichen.Add("ψ", "&psi;");
            _escapeZeichen.Add("ω", "&omega;");
            #endregion
            // Every value that DWControl escapes starts non-null, because ESCapen and XmLDatum
            // throw on null; DATEINAME is left null and must be set before Archivieren.
            MANDANTENNUMMER = string.Empty;
            MANDANTENNAME = string.Empty;
            BEZEICHNUNG_BETREFF = string.Empty;
            BEREICH = string.Empty;
            BEARBEITUNGSSTATUS = string.Empty;
            SACHBEARBEITER = string.Empty;
            // Non-empty default year, written into the JAHR field unchanged.
            JAHR = "1900";
            PERIODE = string.Empty;
            PERIODE_BIS = string.Empty;
            DOKUMENTDATUM = string.Empty;
            NOTIZ = string.Empty;
            WEITERE_NOTIZ = string.Empty;
            // A GUID without hyphens gives 32 hexadecimal characters, used as the document ID and
            // as the base name of both files in the target folder.
            _DOKUMENTID = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
            // Assigned on the backing field, bypassing the setter's text check; the stored value
            // is the same as the setter would produce.
            _HANDAKTE = "Nein";
            BETRAG = string.Empty;
            KONTO = string.Empty;
            KONTONAME = string.Empty;
            GEGENKONTO = string.Empty;
            GEGENKONTONAME = string.Empty;
            BELEGNUMMER2 = string.Empty;
            KOST = string.Empty;
            KOST2 = string.Empty;
            USTID = string.Empty;
            BELEGDATUM = string.Empty;
        }
        /// <summary>
        /// Returns the control XML with every field filled but the [DATEINAME] placeholder still in
        /// place; only Archivieren fills that one, with the new file name.
        /// </summary>
        public string DWControl()
        {
            #region DWControl füllen-

            // The brackets keep placeholders apart, so [KONTO] does not match inside [KONTONAME],
            // nor [KOST] inside [KOST2]. Period values become dd.MM.yyyy and the two date values
            // yyyy-MM-dd before escaping.
            return DWControl_vorlage().Replace("[MANDANTENNUMMER]", ESCapen(MANDANTENNUMMER))
            .Replace("[MANDANTENNAME]", ESCapen(MANDANTENNAME))
           .Replace("[BEZEICHNUNG_BETREFF]", ESCapen(BEZEICHNUNG_BETREFF))
            .Replace("[BEREICH]", ESCapen(BEREICH))
            .Replace("[BEARBEITUNGSSTATUS]", ESCapen(BEARBEITUNGSSTATUS))
            .Replace("[SACHBEARBEITER]", ESCapen(SACHBEARBEITER))
            .Replace("[JAHR]", ESCapen(JAHR))
            .Replace("[PERIODE]", ESCapen(Periodendatum(PERIODE)))
            .Replace("[PERIODE_BIS]", ESCapen(Periodendatum(PERIODE_BIS)))
            .Replace("[DOKUMENTDATUM]", ESCapen(XmLDatum(DOKUMENTDATUM)))
            .Replace("[NOTIZ]", ESCapen(NOTIZ))
            .Replace("[WEITERE_NOTIZ]", ESCapen(WEITERE_NOTIZ))
            .Replace("[DOKUMENTID]", ESCapen(DOKUMENTID))
            .Replace("[HANDAKTE]", ESCapen(HANDAKTE))

            .Replace("[BETRAG]", ESCapen(BETRAG))
            .Replace("[KONTO]", ESCapen(KONTO))
            .Replace("[KONTONAME]", ESCapen(KONTONAME))
            .Replace("[GEGENKONTO]", ESCapen(GEGENKONTO))
            .Replace("[GEGENKONTONAME]", ESCapen(GEGENKONTONAME))
            .Replace("[BELEGNUMMER2]", ESCapen(BELEGNUMMER2))
            .Replace("[KOST]", ESCapen(KOST))
            .Replace("[KOST2]", ESCapen(KOST2))
            .Replace("[USTID]", ESCapen(USTID))
            .Replace("[BELEGDATUM]", ESCapen(XmLDatum(BELEGDATUM)))
            ;
            #endregion
        }
        /// <summary>
        /// Does nothing when DATEINAME is not found in Quellpath. Otherwise the target folder
        /// receives the document as the ID plus its original extension and the control file as the
        /// ID plus .dwcontrol; the source file stays in place. File.Copy does not overwrite, so a
        /// second run for the same ID throws once those files exist.
        /// </summary>
        public void Archivieren(string Zielpath, string Quellpath)
        {
            // Beispiel sieht so aus:
            // c:\\ARCHIVE\\Import\\00001.pdf         
            // und
            // c:\\ARCHIVE\\Import\\00001.dwcontrol 
            if (System.IO.File.Exists(System.IO.Path.Combine(Quellpath, DATEINAME)))
            {
                // GetExtension keeps the leading dot and the original case, so DATEINAME 00001.pdf
                // is copied as the 32-character ID followed by .pdf.
                System.IO.File.Copy(System.IO.Path.Combine(Quellpath, DATEINAME),
                    System.IO.Path.Combine(Zielpath, string.Format("{0}{1}", DOKUMENTID, System.IO.Path.GetExtension(DATEINAME))));

                // The false argument overwrites an existing .DW file. Encoding.Default depends on
                // the runtime and system, and the skeleton has no XML declaration that names an
                // encoding.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(System.IO.Path.Combine(Zielpath, string.Format("{0}.DW", DOKUMENTID)), false, System.Text.Encoding.Default);
                // The name written into InsertFile is the copied name, so the control file points
                // at its neighbour in the target folder, not at the source file.
                sw.Write(DWControl().Replace("[DATEINAME]", ESCapen(string.Format("{0}{1}", DOKUMENTID, System.IO.Path.GetExtension(DATEINAME)))));
                sw.Close();
                // The .dwcontrol name appears only after the content is fully written and the
                // writer closed, because it is created by copying the finished .DW file, which is
                // removed next.
                System.IO.File.Copy(System.IO.Path.Combine(Zielpath, string.Format("{0}.DW", DOKUMENTID)), System.IO.Path.Combine(Zielpath, string.Format("{0}.dwcontrol", DOKUMENTID)));
                System.IO.File.Delete(System.IO.Path.Combine(Zielpath, string.Format("{0}.DW", DOKUMENTID)));
            }
        }
       /// <summary>
       /// Maps single characters to entity text; filled once in the constructor and read only by
       /// ESCapen, one lookup per character.
       /// </summary>
       private Dictionary<string, string> _escapeZeichen = new Dictionary<string, string>();
        /// <summary>
        /// Builds the XML skeleton anew on each call, one Field per value with a bracketed
        /// placeholder. Each placeholder name must match a Replace call in DWControl, or the
        /// bracketed text stays in the output.
        /// </summary>
        private string DWControl_vorlage()
        {
            string ret = string.Empty;
            ret += "<ControlStatements xmlns=" + vbHochKomma + "http://dev.docuware.com/Jobs/Control" + vbHochKomma + " xmlns:xsi=" + vbHochKomma + "http://www.w3.org/2001/XMLSchema-instance" + vbHochKomma + ">" + Environment.NewLine;
            ret += "   <Document>" + Environment.NewLine;
            // This attribute uses single quotes rather than vbHochKomma, so changing VbHochKomma1
            // does not affect it.
            ret += "      <InsertFile path ='[DATEINAME]'/>" + Environment.NewLine;
            ret += "   </Document>" + Environment.NewLine;
            ret += "  <Page>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "MANDANTENNUMMER" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[MANDANTENNUMMER]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "MANDANTENNAME" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[MANDANTENNAME]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "BEZEICHNUNG_BETREFF" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[BEZEICHNUNG_BETREFF]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "BEREICH" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[BEREICH]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "BEARBEITUNGSSTATUS" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[BEARBEITUNGSSTATUS]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "SACHBEARBEITER" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[SACHBEARBEITER]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "JAHR" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[JAHR]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "PERIODE" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[PERIODE]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "PERIODE_BIS" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[PERIODE_BIS]" + vbHochKomma + "/>" + Environment.NewLine;
            // Date fields declare the format yyyy-MM-dd, the shape XmLDatum produces from
            // dd.MM.yyyy input.
            ret += "    <Field dbName=" + vbHochKomma + "DOKUMENTDATUM" + vbHochKomma + " type=" + vbHochKomma + "Date" + vbHochKomma + " value=" + vbHochKomma + "[DOKUMENTDATUM]" + vbHochKomma + " culture=" + vbHochKomma + "en-US" + vbHochKomma + " format=" + vbHochKomma + "yyyy-MM-dd" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "NOTIZ" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[NOTIZ]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "WEITERE_NOTIZ" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[WEITERE_NOTIZ]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "DOKUMENTID" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[DOKUMENTID]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "HANDAKTE" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[HANDAKTE]" + vbHochKomma + "/>" + Environment.NewLine; // Muss Ja, Nein oder Prüfen sein
            // Declared Numeric, yet BETRAG is inserted only escaped, with no number formatting by
            // this class.
            ret += "    <Field dbName=" + vbHochKomma + "BETRAG" + vbHochKomma + " type=" + vbHochKomma + "Numeric" + vbHochKomma + " value=" + vbHochKomma + "[BETRAG]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "KONTO" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[KONTO]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "KONTONAME" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[KONTONAME]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "GEGENKONTO" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[GEGENKONTO]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "GEGENKONTONAME" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[GEGENKONTONAME]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "BELEGNUMMER2" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[BELEGNUMMER2]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "KOST" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[KOST]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "KOST2" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[KOST2]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "USTID" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[USTID]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "BELEGDATUM" + vbHochKomma + " type=" + vbHochKomma + "Date" + vbHochKomma + " value=" + vbHochKomma + "[BELEGDATUM]" + vbHochKomma + " culture=" + vbHochKomma + "en-US" + vbHochKomma + " format=" + vbHochKomma + "yyyy-MM-dd" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "  </Page>" + Environment.NewLine;
            ret += "</ControlStatements>";
            return ret;
        }
        /// <summary>
        /// Walks the text one UTF-16 char at a time and builds a new string. Characters not in the
        /// table are copied as they are; a null Text throws at buffer.Length, and an empty one
        /// gives an empty string.
        /// </summary>
        private string ESCapen(string Text)
        {
            string ret = string.Empty;
            string buffer = Text;
            for (int i = 0; i < buffer.Length; i++)
            {
                char zeichen = buffer[i];
                if (_escapeZeichen.ContainsKey(zeichen.ToString()))
                {
                    string ent = _escapeZeichen[zeichen.ToString()];
                    // Example: "Größe <5>" becomes "Gr&#246;&#223;e &lt;5&gt;"; the four XML
                    // entities keep their names, and every other listed character is written as
                    // its decimal char code.
                    ret += (ent == "&amp;" || ent == "&quot;" || ent == "&lt;" || ent == "&gt;") ? ent : "&#" + ((int)zeichen).ToString() + ";";
                }
                else ret += zeichen.ToString();
            }
            return ret;
        }
        /// <summary>
        /// Reorders yyyyMMdd text to dd.MM.yyyy by position without parsing, e.g. 12345678 becomes
        /// 78.56.1234. Null, empty or blank input gives an empty string; non-blank input shorter
        /// than eight characters throws from Substring, and characters past the eighth are dropped.
        /// </summary>
        private string Periodendatum(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            else
            {
                return string.Format("{0}.{1}.{2}", text.Substring(6, 2), text.Substring(4, 2), text.Substring(0, 4));
            }
        }
        /// <summary>
        /// Reorders dd.MM.yyyy text to yyyy-MM-dd by position without parsing, e.g. 0123456789
        /// becomes 6789-34-01. Text of nine characters or fewer, including empty, is returned
        /// unchanged, characters past the tenth are dropped, and null throws at Length.
        /// </summary>
        private string XmLDatum(string text)
        {
            if (text.Length > 9)
            {
                return string.Format("{0}-{1}-{2}", text.Substring(6, 4), text.Substring(3, 2), text.Substring(0, 2));
            }
            else
            {
                return text;
            }
        }
        /// <summary>
        /// Built from the fixed prefix and the current ID on each call, so it follows any later
        /// change made through DOKUMENTID1.
        /// </summary>
        public string Dokumentenlink()
        {
            return "exec://:ADD:" + DOKUMENTID;
        }
        /// <summary>
        /// Gives the file's creation time, in local time, as dd.MM.yyyy, the form XmLDatum reorders
        /// for DOKUMENTDATUM and BELEGDATUM.
        /// </summary>
        public static string DocuDatum(string pfad)
        {
            if (System.IO.File.Exists(pfad))
            {
                // davon die besagte Datei
                return System.IO.File.GetCreationTime(pfad).ToString("dd.MM.yyyy");
            }
            // For a missing file the result is DateTime.MinValue in the current culture's default
            // pattern, which includes a time part, unlike the dd.MM.yyyy result above.
            return DateTime.MinValue.ToString();
        }
    }
}
