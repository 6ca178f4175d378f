/*
 * Defines a flat record of twenty-eight text fields, each with a Display name and a Display order
 * running from 1 to 28 in the same sequence as the declarations. Every property starts as an empty
 * string, so a new instance has no null members. Code that reads the attributes by reflection can
 * lay the values out as an ordered set of named columns. The type holds data only and does no
 * parsing, validation or formatting of its own.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.BMD;

public class BMD_Buchungssatz
{
    [Description("")]
    [Display(Name = "satzart", Order = 1)]
    public string satzart { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "konto", Order = 2)]
    public string konto { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "gkonto", Order = 3)]
    public string gkonto { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "belegnr", Order = 4)]
    public string belegnr { get; set; } = string.Empty;

    /// <summary>
    /// The date is kept as text, so no culture or DateTime conversion happens in this type, and the
    /// caller fixes its written form.
    /// </summary>
    [Description("")]
    [Display(Name = "belegdatum", Order = 5)]
    public string belegdatum { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "buchsymbol", Order = 6)] 
    public string buchsymbol  { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "buchcode", Order = 7)]
    public string buchcode { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "prozent", Order = 8)]
    public string prozent { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "steuercode", Order = 9)]
    public string steuercode { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "waehrung", Order = 10)]
    public string waehrung{ get; set; } = string.Empty;

    /// <summary>
    /// Amounts such as betrag, steuer, fwbetrag and fwsteuer are strings too, so decimal separators
    /// and rounding are whatever text the caller assigns.
    /// </summary>
    [Description("")]
    [Display(Name = "betrag", Order = 11)]
    public string betrag { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "steuer", Order = 12)]
    public string steuer { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "fwbetrag", Order = 13)]
    public string fwbetrag { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "fwsteuer", Order = 14)]
    public string fwsteuer { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "text", Order = 15)]
    public string text { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "kost", Order = 16)]
    public string kost { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "uidnur", Order = 17)]
    public string uidnur { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "extbelegnr", Order = 18)]
    public string extbelegnr { get; set; } = string.Empty;

    /// <summary>
    /// A hyphen isn't legal in a C# identifier, so where a Display name has one, as in
    /// ausz-extbelegnr, the property uses an underscore instead; readers of the attribute still see
    /// the hyphenated name.
    /// </summary>
    [Description("")]
    [Display(Name = "ausz-extbelegnr", Order = 19)]
    public string ausz_extbelegnr { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "filiale", Order = 20)]
    public string filiale {  get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "dokument", Order = 21)]
    public string dokument{ get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "kotraeger", Order = 22)]
    public string kotraeger { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "koschluessel", Order = 23)]
    public string koschluessel { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "koabteilung", Order = 24)]
    public string koabteilung{ get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "kodimension", Order = 25)]
    public string kodimension { get; set; } = string.Empty;

    /// <summary>
    /// The three dl- fields follow the same rule: dl_iso_code reports the name dl-iso-code at
    /// position 26.
    /// </summary>
    [Description("")]
    [Display(Name = "dl-iso-code", Order = 26)]
    public string dl_iso_code { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "dl-code", Order = 27)]
    public string dl_code { get; set; } = string.Empty;

    [Description("")]
    [Display(Name = "dl-kennz", Order = 28)]
    public string dl_kennz { get; set; } = string.Empty;
}
