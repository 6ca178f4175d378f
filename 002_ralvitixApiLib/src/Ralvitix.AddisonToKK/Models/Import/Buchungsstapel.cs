/*
 * Holds one booking batch for import: the source FileInfo, client number, batch name, the list of
 * AddisonBuchungssatz records, a source label and a temp path; Encoding defaults to
 * Encoding.Default and AnlageDatum to the moment of construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ralvitix.AddisonToKK.Models.Import
{
    public class Buchungsstapel
    {
        public FileInfo DateiInfo { get; set; }
        public int AddisonMandantId { get; set; } = 0;
        public string Stapelname { get; set; } = string.Empty;
        public List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz> AddisonDatensaetze { get; set; } = new List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz>();
        public string ImportQuelle { get; set; } = string.Empty;
        public Encoding Encoding { get; set; } = Encoding.Default;
        public DateTime AnlageDatum { get; set; } = DateTime.Now;
        public string TempPfad { get; set; } = string.Empty;
    }
}
