using System;
using System.Collections.Generic;
using System.Text;

namespace Ralvitix.ModelsCS.Docuware
{   
    public class Docuware_Beleg
    {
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
        public string PERIODE { get; set; }
        public string PERIODE_BIS { get; set; }
        public string DOKUMENTDATUM { get; set; }
        public string NOTIZ { get; set; }
        public string WEITERE_NOTIZ { get; set; }
        // zusätzlich Dokument id aus dem Ralvitix einfügen
        public string DOKUMENTID { get { return _DOKUMENTID; } }
        private string _HANDAKTE;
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
        public string DOKUMENTID1 { get { return _DOKUMENTID; } set { _DOKUMENTID = value; } }

        public string VbHochKomma1 { get { return vbHochKomma; } set { vbHochKomma = value; } }
        private string vbHochKomma = "\"";
        public Docuware_Beleg()
        {
            // escapes die XML Probleme verursachen können.
            #region escapezeichen
            _lst.Add("Ä", "&Auml;");
            _lst.Add("ä", "&auml;");
            _lst.Add("Ë", "&Euml;");
            _lst.Add("ë", "&euml;");
            _lst.Add("Ï", "&Iuml;");
            _lst.Add("ï", "&iuml;");
            _lst.Add("Ö", "&Ouml;");
            _lst.Add("ö", "&ouml;");
            _lst.Add("Ü", "&Uuml;");
            _lst.Add("ü", "&uuml;");
            _lst.Add("Ÿ", "&Yuml;");
            _lst.Add("ÿ", "&yuml;");
            _lst.Add("&", "&amp;");
            _lst.Add("\"", "&quot;");
            _lst.Add("<", "&lt;");
            _lst.Add(">", "&gt;");
            _lst.Add("ß", "&szlig;");
            _lst.Add("©", "&copy;");
            _lst.Add("®", "&reg;");
            _lst.Add("™", "&trade;");
            _lst.Add("«", "&laquo;");
            _lst.Add("»", "&raquo;");
            _lst.Add("•", "&bull;");
            _lst.Add("·", "&middot;");
            _lst.Add("¨", "&uml;");
            _lst.Add("…", "&hellip;");
            _lst.Add("¡", "&iexcl;");
            _lst.Add("¿", "&iquest;");
            _lst.Add("¦", "&brvbar;");
            _lst.Add("§", "&sect;");
            _lst.Add("º", "&ordm;");
            _lst.Add("ª", "&ordf;");
            _lst.Add("¯", "&macr;");
            _lst.Add("¶", "&para;");
            _lst.Add("†", "&dagger;");
            _lst.Add("‡", "&Dagger;");
            _lst.Add("°", "&deg;");
            _lst.Add("¢", "&cent;");
            _lst.Add("€", "&euro;");
            _lst.Add("£", "&pound;");
            _lst.Add("¤", "&curren;");
            _lst.Add("¥", "&yen;");
            _lst.Add("ƒ", "&fnof;");
            _lst.Add("±", "&plusmn;");
            _lst.Add("÷", "&divide;");
            _lst.Add("×", "&times;");
            _lst.Add("√", "&radic;");
            _lst.Add("∫", "&int;");
            _lst.Add("¹", "&sup1;");
            _lst.Add("²", "&sup2;");
            _lst.Add("³", "&sup3;");
            _lst.Add("´", "&acute;");
            _lst.Add("‰", "&permill;");
            _lst.Add("µ", "&micro;");
            _lst.Add("¬", "&not;");
            _lst.Add("½", "&frac12;");
            _lst.Add("¼", "&frac14;");
            _lst.Add("¾", "&frac34;");
            _lst.Add("À", "&Agrave;");
            _lst.Add("Á", "&Aacute;");
            _lst.Add("Â", "&Acirc;");
            _lst.Add("Ã", "&Atilde;");
            _lst.Add("Å", "&Aring;");
            _lst.Add("Æ", "&AElig;");
            _lst.Add("Ç", "&Ccedil;");
            _lst.Add("È", "&Egrave;");
            _lst.Add("É", "&Eacute;");
            _lst.Add("Ê", "&Ecirc;");
            _lst.Add("Ì", "&Igrave;");
            _lst.Add("Í", "&Iacute;");
            _lst.Add("Î", "&Icirc;");
            _lst.Add("Ð", "&ETH;");
            _lst.Add("Ñ", "&Ntilde;");
            _lst.Add("Ò", "&Ograve;");
            _lst.Add("Ó", "&Oacute;");
            _lst.Add("Ô", "&Ocirc;");
            _lst.Add("Õ", "&Otilde;");

            _lst.Add("Ø", "&Oslash;");
            _lst.Add("Œ", "&OElig;");

            _lst.Add("Ù", "&Ugrave;");
            _lst.Add("Ú", "&Uacute;");
            _lst.Add("Û", "&Ucirc;");

            _lst.Add("Ý", "&Yacute;");
            _lst.Add("Þ", "&THORN;");

            _lst.Add("à", "&agrave;");
            _lst.Add("á", "&aacute;");
            _lst.Add("â", "&acirc;");

            _lst.Add("ã", "&atilde;");
            _lst.Add("å", "&aring;");
            _lst.Add("æ", "&aelig;");

            _lst.Add("ç", "&ccedil;");
            _lst.Add("è", "&egrave;");
            _lst.Add("é", "&eacute;");

            _lst.Add("ê", "&ecirc;");
            _lst.Add("ì", "&igrave;");
            _lst.Add("í", "&iacute;");

            _lst.Add("î", "&icirc;");
            _lst.Add("ð", "&eth;");
            _lst.Add("ñ", "&ntilde;");

            _lst.Add("ò", "&ograve;");
            _lst.Add("ó", "&oacute;");
            _lst.Add("ô", "&ocirc;");
            _lst.Add("õ", "&otilde;");

            _lst.Add("ø", "&oslash;");
            _lst.Add("œ", "&oelig;");

            _lst.Add("ù", "&ugrave;");
            _lst.Add("ú", "&uacute;");
            _lst.Add("û", "&ucirc;");

            _lst.Add("ý", "&yacute;");
            _lst.Add("þ", "&thorn;");

            _lst.Add("Š", "&Scaron;");
            _lst.Add("š", "&scaron;");

            _lst.Add("Č", "&Ccaron;");
            _lst.Add("č", "&ccaron;");

            _lst.Add("Γ", "&Gamma;");
            _lst.Add("Δ", "&Delta;");
            _lst.Add("Θ", "&Theta;");
            _lst.Add("Λ", "&Lambda;");
            _lst.Add("Ξ", "&Xi;");
            _lst.Add("Π", "&Pi;");
            _lst.Add("Σ", "&Sigma;");
            _lst.Add("Φ", "&Phi;");
            _lst.Add("Χ", "&Chi;");
            _lst.Add("Ψ", "&Psi;");
            _lst.Add("Ω", "&Omega;");
            _lst.Add("α", "&alpha;");
            _lst.Add("β", "&beta;");
            _lst.Add("γ", "&gamma;");
            _lst.Add("δ", "&delta;");
            _lst.Add("ε", "&epsilon;");
            _lst.Add("ζ", "&zeta;");
            _lst.Add("η", "&eta;");
            _lst.Add("θ", "&theta;");
            _lst.Add("ι", "&iota;");
            _lst.Add("κ", "&kappa;");
            _lst.Add("λ", "&lambda;");
            _lst.Add("μ", "&mu;");
            _lst.Add("ν", "&nu;");
            _lst.Add("ξ", "&xi;");
            _lst.Add("ο", "&omicron;");
            _lst.Add("π", "&pi;");
            _lst.Add("ρ", "&rho;");
            _lst.Add("ς", "&sigmaf;");
            _lst.Add("σ", "&sigma;");
            _lst.Add("τ", "&tau;");
            _lst.Add("υ", "&upsilon;");
            _lst.Add("φ", "&phi;");
            _lst.Add("χ", "&chi;");
            _lst.Add("ψ", "&psi;");
            _lst.Add("ω", "&omega;");
            #endregion
            MANDANTENNUMMER = string.Empty;
            MANDANTENNAME = string.Empty;
            BEZEICHNUNG_BETREFF = string.Empty;
            BEREICH = string.Empty;
            BEARBEITUNGSSTATUS = string.Empty;
            SACHBEARBEITER = string.Empty;
            JAHR = "1900";
            PERIODE = string.Empty;
            PERIODE_BIS = string.Empty;
            DOKUMENTDATUM = string.Empty;
            NOTIZ = string.Empty;
            WEITERE_NOTIZ = string.Empty;
            _DOKUMENTID = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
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
        public string DWControl()
        {
            #region DWControl füllen-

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
        public void Archivieren(string Zielpath, string Quellpath)
        {
            // Beispiel sieht so aus:
            // c:\\ARCHIVE\\Import\\00001.pdf         
            // und
            // c:\\ARCHIVE\\Import\\00001.dwcontrol 
            if (System.IO.File.Exists(System.IO.Path.Combine(Quellpath, DATEINAME)))
            {
                System.IO.File.Copy(System.IO.Path.Combine(Quellpath, DATEINAME),
                    System.IO.Path.Combine(Zielpath, string.Format("{0}{1}", DOKUMENTID, System.IO.Path.GetExtension(DATEINAME))));

                System.IO.StreamWriter sw = new System.IO.StreamWriter(System.IO.Path.Combine(Zielpath, string.Format("{0}.DW", DOKUMENTID)), false, System.Text.Encoding.Default);
                sw.Write(DWControl().Replace("[DATEINAME]", ESCapen(string.Format("{0}{1}", DOKUMENTID, System.IO.Path.GetExtension(DATEINAME)))));
                sw.Close();
                System.IO.File.Copy(System.IO.Path.Combine(Zielpath, string.Format("{0}.DW", DOKUMENTID)), System.IO.Path.Combine(Zielpath, string.Format("{0}.dwcontrol", DOKUMENTID)));
                System.IO.File.Delete(System.IO.Path.Combine(Zielpath, string.Format("{0}.DW", DOKUMENTID)));
            }
        }
       private Dictionary<string, string> _lst = new Dictionary<string, string>();
        private string DWControl_vorlage()
        {
            string ret = string.Empty;
            ret += "<ControlStatements xmlns=" + vbHochKomma + "http://dev.docuware.com/Jobs/Control" + vbHochKomma + " xmlns:xsi=" + vbHochKomma + "http://www.w3.org/2001/XMLSchema-instance" + vbHochKomma + ">" + Environment.NewLine;
            ret += "   <Document>" + Environment.NewLine;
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
            ret += "    <Field dbName=" + vbHochKomma + "DOKUMENTDATUM" + vbHochKomma + " type=" + vbHochKomma + "Date" + vbHochKomma + " value=" + vbHochKomma + "[DOKUMENTDATUM]" + vbHochKomma + " culture=" + vbHochKomma + "en-US" + vbHochKomma + " format=" + vbHochKomma + "yyyy-MM-dd" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "NOTIZ" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[NOTIZ]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "WEITERE_NOTIZ" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[WEITERE_NOTIZ]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "DOKUMENTID" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[DOKUMENTID]" + vbHochKomma + "/>" + Environment.NewLine;
            ret += "    <Field dbName=" + vbHochKomma + "HANDAKTE" + vbHochKomma + " type=" + vbHochKomma + "Text" + vbHochKomma + " value=" + vbHochKomma + "[HANDAKTE]" + vbHochKomma + "/>" + Environment.NewLine; // Muss Ja, Nein oder Prüfen sein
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
        private string ESCapen(string Text)
        {
            string ret = string.Empty;
            string buffer = Text;
            for (int i = 0; i < buffer.Length; i++)
            {
                char zeichen = buffer[i];
                if (_lst.ContainsKey(zeichen.ToString()))
                {
                    string ent = _lst[zeichen.ToString()];
                    ret += (ent == "&amp;" || ent == "&quot;" || ent == "&lt;" || ent == "&gt;") ? ent : "&#" + ((int)zeichen).ToString() + ";";
                }
                else ret += zeichen.ToString();
            }
            return ret;
        }
        private string Periodendatum(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            else
            {
                return string.Format("{0}.{1}.{2}", text.Substring(6, 2), text.Substring(4, 2), text.Substring(0, 4));
            }
        }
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
        public string Dokumentenlink()
        {
            return "exec://:ADD:" + DOKUMENTID;
        }
        public static string DocuDatum(string pfad)
        {
            if (System.IO.File.Exists(pfad))
            {
                // davon die besagte Datei
                return System.IO.File.GetCreationTime(pfad).ToString("dd.MM.yyyy");
            }
            return DateTime.MinValue.ToString();
        }
    }
}
