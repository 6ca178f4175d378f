/*
 * Groups administration shapes: admin users and user groups, task-scheduler access, folders and
 * tasks, and monitored machines with their services. Users and groups share the Tabs and Menue
 * text fields, and users also hold their Gruppen as one string. Nothing here parses these strings.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class VerwaltungsUser
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Login { get; set; } = string.Empty;
        public string Passwort { get; set; } = string.Empty;
        public bool Admin { get; set; }
        public string Tabs { get; set; } = string.Empty;
        public string Menue { get; set; } = string.Empty;
        public string Gruppen { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, so a missing login date is stored as null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? LetztesLogin { get; set; }
        public bool Status { get; set; }
    }

    public class VerwaltungsUserGruppen
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public string Tabs { get; set; } = string.Empty;
        public string Menue { get; set; } = string.Empty;
        public bool Status { get; set; }
    }

    public class TaskSchedulerUser
    {
        public string Server { get; set; } = string.Empty;
        public string Login { get; set; } = string.Empty;
        public string Passwort { get; set; } = string.Empty;
    }

    public class TaskSchedulerFolder
    {
        public string Name { get; set; } = string.Empty;
        public string Pfad { get; set; } = string.Empty;
    }

    public class TaskSchedulerTask
    {
        public string Name { get; set; } = string.Empty;
        public string Pfad { get; set; } = string.Empty;
        /// <summary>
        /// Free text here, unlike the bool Status of the other classes in this file.
        /// </summary>
        public string Status { get; set; } = string.Empty;
        /// <summary>
        /// Both run times are nullable, so a task with no past or scheduled run leaves them null.
        /// </summary>
        public DateTime? LetzteAusfuehrung { get; set; }
        public DateTime? NaechsteAusfuehrung { get; set; }
    }

    public class MonitoringRechner
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Ip { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        public long BetriebssystemeId { get; set; }
        public bool Extern { get; set; }
        public int Sortierung { get; set; }
        public bool Status { get; set; }
    }

    public class MonitoringDienst
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Beschreibung { get; set; } = string.Empty;
        /// <summary>
        /// Either bound can be null on its own. Wert is a string, not an int, so comparing it with
        /// these bounds needs a parse first.
        /// </summary>
        public int? MinWert { get; set; }
        public int? MaxWert { get; set; }
        public string Wert { get; set; } = string.Empty;
        public bool Status { get; set; }
    }
}
