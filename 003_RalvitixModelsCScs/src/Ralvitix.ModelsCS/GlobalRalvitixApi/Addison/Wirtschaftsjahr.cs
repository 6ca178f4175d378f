using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class Wirtschaftsjahr
    {
        public DateTime Beginn { get; set; }
        public DateTime Ende { get; set; }
        // Typ laut Aufrufer offen (kommt aus ADDISON m_Kontenrahmen)
        public dynamic Kontenrahmen { get; set; }
    }
}
