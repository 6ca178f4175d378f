/*
 * Reading the general-ledger account master is not supported: every call throws
 * NotSupportedException and leaves the container untouched.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Microsoft.Win32;
using System;
using System.ComponentModel;

namespace Ralvitix.LogikCS.KlientSoftware.Datev
{
    public class DatevSachkontenStammLeser
    {
        public void LeseSachkontenStamm(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Container daten) => throw new NotSupportedException("DATEV-Sachkonten-Leser noch nicht implementiert.");
    }
}
