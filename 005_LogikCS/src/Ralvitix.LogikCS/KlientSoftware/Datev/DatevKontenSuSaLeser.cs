using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using Ralvitix.ModelsCS.Aufgabe;
using Microsoft.Win32.TaskScheduler;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.Datev;

namespace Ralvitix.LogikCS.KlientSoftware.Datev
{
    public class DatevKontenSuSaLeser
    {
        public void LeseKontenSuSa(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Container daten, int wirtschaftsJahr) => throw new NotSupportedException("DATEV-SuSa-Leser noch nicht implementiert.");
    }
}
