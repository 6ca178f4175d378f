/*
 * Models KaConnect lookups and links as flat records: booking times, payment methods and services
 * each carry a Status flag. KaConnectDienstZuUser ties a user to one service, one booking time and
 * one payment method by their ids. LoginDatenWeb extends the web user with a password, and Datei
 * carries a file's stream beside its descriptive fields.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class KaConnectBuchungszeiten
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public decimal Wert { get; set; }
        public bool NurFuerFirmen { get; set; }
        public bool Status { get; set; }
    }

    public class KaConnectZahlungsarten
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Icon { get; set; } = string.Empty;
        public bool NurFuerFirmen { get; set; }
        public bool Status { get; set; }
    }

    public class KaConnectDienste
    {
        public long Id { get; set; }
        public string DienstName { get; set; } = string.Empty;
        public string DienstBeschreibung { get; set; } = string.Empty;
        public long DateiArtenId { get; set; }
        public string KlassenName { get; set; } = string.Empty;
        public string Icon { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class KaConnectDienstZuUser
    {
        /// <summary>
        /// Links by ids only, and the service name sits beside its id with nothing here keeping the
        /// two in step.
        /// </summary>
        public long KaConnectUserId { get; set; }
        public long KaConnectDiensteId { get; set; }
        public string KaConnectDiensteName { get; set; } = string.Empty;
        public long KaConnectBuchungszeitenId { get; set; }
        public long KaConnectZahlungsartenId { get; set; }
    }

    public class KaConnectWebUser
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so a web user need not belong to a firm, while the other models use a plain
        /// long FirmenId.
        /// </summary>
        public long? FirmenId { get; set; }
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
        public string HandyNummer { get; set; } = string.Empty;
        public bool IstZweifaktorAuthentifizierung { get; set; }
        public bool Status { get; set; }
    }

    public class LoginDatenWeb : KaConnectWebUser
    {
        public string Passwort { get; set; } = string.Empty;
    }

    /// <summary>Datei für einen KaConnect-Dienst (Upload und Ergebnis).</summary>
    public class Datei
    {
        public long DienstId { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// JsonIgnore keeps the stream out of JSON, so serializing a Datei sends only its names and
        /// ids. The class does not dispose the stream, so whoever creates it must.
        /// </summary>
        [JsonIgnore]
        public Stream DateiInhalt { get; set; }
        public string DateiName { get; set; } = string.Empty;
        public string InhaltsTyp { get; set; } = string.Empty;
    }
}
