// Stand-in for the DocuWare .NET SDK (DocuWare.Platform.ServerClient), not the real SDK: workflows and their tasks (read only).
using System;
using System.Collections.Generic;
using System.Linq;
using DocuWare.Services.Http;

namespace DocuWare.Platform.ServerClient
{
    public class Workflows
    {
        public List<Workflow> Workflow { get; set; } = new List<Workflow>();
    }

    public class Workflow
    {
        private readonly ServiceConnection _verbindung;

        internal Workflow(ServiceConnection verbindung, WorkflowDaten w)
        {
            _verbindung = verbindung;
            Id = w.Id;
            Name = w.Name;
        }

        public string Id { get; }
        public string Name { get; }

        private WorkflowDaten Daten()
        {
            OrgDaten org = (_verbindung ?? throw new InvalidOperationException("Workflow has no server link.")).Pruefe().LeseOrg();
            return org.Workflows.FirstOrDefault(w => w.Id == Id) ?? throw Antwort.NichtGefunden("Workflow '" + Id + "' not found.");
        }

        /// <summary>All open tasks of the workflow.</summary>
        public WorkflowTasks GetWorkflowTasksFromTasksRelation() => Seite(0, int.MaxValue);

        public System.Threading.Tasks.Task<DeserializedHttpResponse<WorkflowTasks>> GetWorkflowTasksFromTasksRelationAsync() =>
            System.Threading.Tasks.Task.FromResult(new DeserializedHttpResponse<WorkflowTasks>(GetWorkflowTasksFromTasksRelation()));

        /// <summary>One page of tasks (Start/Count), ordered by date received.</summary>
        public WorkflowTasks PostToTasksRelationForWorkflowTasks(TasksQuery query) =>
            Seite(query?.Start ?? 0, query?.Count ?? 50);

        public System.Threading.Tasks.Task<DeserializedHttpResponse<WorkflowTasks>> PostToTasksRelationForWorkflowTasksAsync(TasksQuery query) =>
            System.Threading.Tasks.Task.FromResult(new DeserializedHttpResponse<WorkflowTasks>(PostToTasksRelationForWorkflowTasks(query)));

        private WorkflowTasks Seite(int start, int anzahl)
        {
            WorkflowDaten w = Daten();
            List<TaskDaten> alle = w.Tasks.OrderBy(t => t.Eingang ?? DateTime.MinValue).ThenBy(t => t.Id).ToList();
            return new WorkflowTasks
            {
                Count = alle.Count,
                Task = alle.Skip(Math.Max(0, start)).Take(anzahl <= 0 ? 50 : anzahl).Select(t => new WorkflowTask(w, t)).ToList()
            };
        }
    }

    public class TasksQuery
    {
        public int Count { get; set; } = 50;
        public int Start { get; set; }
    }

    public class WorkflowTasks
    {
        /// <summary>Total number of tasks of the workflow (not only this page).</summary>
        public int Count { get; set; }
        public List<WorkflowTask> Task { get; set; } = new List<WorkflowTask>();
    }

    /// <summary>A task; read by reflection in 005 (recipient, title, date and id properties, name/value list in Fields).</summary>
    public class WorkflowTask
    {
        internal WorkflowTask(WorkflowDaten w, TaskDaten t)
        {
            Id = t.Id;
            InstanceId = t.InstanceId;
            WorkflowId = w.Id;
            WorkflowName = w.Name;
            ActivityName = t.ActivityName;
            ActivityType = t.ActivityType;
            AssignedUsers = (t.Empfaenger ?? new List<string>()).ToList();
            ReceivedOn = t.Eingang ?? DateTime.MinValue;
            DueDate = t.Frist;
            DocId = t.DocId?.ToString(System.Globalization.CultureInfo.InvariantCulture);
            HasDocumentFields = t.DocId.HasValue;
            Fields = (t.Felder ?? new Dictionary<string, string>()).Select(kv => DocumentIndexField.Create(kv.Key, kv.Value)).ToList();
        }

        public string Id { get; }
        public string InstanceId { get; }
        public string WorkflowId { get; }
        public string WorkflowName { get; }
        public string ActivityName { get; }
        public string ActivityType { get; }
        /// <summary>E-mail addresses / user names the task is addressed to.</summary>
        public List<string> AssignedUsers { get; }
        public DateTime ReceivedOn { get; }
        public DateTime? DueDate { get; }
        /// <summary>Id of the document the task belongs to (null if none).</summary>
        public string DocId { get; }
        public bool HasDocumentFields { get; }
        /// <summary>Index values shown in the task list (e.g. BEZEICHNUNG_BETREFF, MANDANTENNAME).</summary>
        public List<DocumentIndexField> Fields { get; }
    }
}
