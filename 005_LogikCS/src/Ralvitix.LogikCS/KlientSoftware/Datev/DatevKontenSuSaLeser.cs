/*
 * Reading account balances for a fiscal year is not supported: every call throws
 * NotSupportedException and leaves the container untouched.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;

namespace Ralvitix.LogikCS.KlientSoftware.Datev
{
    public class DatevKontenSuSaLeser
    {
        public void LeseKontenSuSa(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Container daten, int wirtschaftsJahr) => throw new NotSupportedException("DATEV-SuSa-Leser noch nicht implementiert.");
    }
}
