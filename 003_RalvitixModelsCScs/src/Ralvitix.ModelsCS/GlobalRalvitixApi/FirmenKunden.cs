/*
 * Defines two API return shapes for a company's customer. The configuration shape links a company,
 * a customer and a parser id with names and a mail address. The full shape adds login data, VAT
 * id, delivery-threshold flag, portal areas, seat country, notes, DATEV settings and contact
 * fields. Both are plain data carriers: most strings default to empty, and UmsatzSteuerId stays
 * null until set.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class FirmenKundenKonfigurationApiReturn
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public long ParserId { get; set; }
        public string FirmenKundenNummer { get; set; } = string.Empty;
        public string KurzBezeichnung { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string KurzName { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
    }

    public class FirmenKundenApiReturn
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long KundenId { get; set; }
        public string KundenNummer { get; set; } = string.Empty;
        public string Kurzbezeichnung { get; set; } = string.Empty;
        public DateTime AnlageDatum { get; set; }
        public bool Status { get; set; }
        public string Login { get; set; } = string.Empty;
        public string Passwort { get; set; } = string.Empty;
        public string UmsatzSteuerId { get; set; }
        public bool LieferschwelleAktiv { get; set; }
        /// <summary>
        /// Starts empty, so callers can enumerate without a null check unless null is assigned.
        /// </summary>
        public List<Portalbereich> Portalbereiche { get; set; } = new List<Portalbereich>();
        public string Notizen { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to 317, while Sitzland starts as a new Land. Nothing here keeps the id and the
        /// object in step, so set both consistently.
        /// </summary>
        public long SitzlandId { get; set; } = 317;
        public Land Sitzland { get; set; } = new Land();
        public string DisplayString { get; set; } = string.Empty;
        public bool IsDatevKanzlei { get; set; }
        /// <summary>
        /// Nullable, unlike the other numeric fields, so a missing value stays distinguishable from
        /// zero.
        /// </summary>
        public int? DatevSachkontoLaenge { get; set; }
        public int? DatevSachkontenrahmen { get; set; }
        public bool VerwendetAutomatikkonten { get; set; }
        public bool IsAkteUnterkontoSplit { get; set; }
        public string Name { get; set; } = string.Empty;
        public string KurzName { get; set; } = string.Empty;
        public string Mail { get; set; } = string.Empty;
        public string EinladungsMail { get; set; } = string.Empty;
        public string Anrede { get; set; } = string.Empty;
        public string Ansprechpartner { get; set; } = string.Empty;
    }
}
