// Stand-in for the DocuWare .NET SDK (DocuWare.Platform.ServerClient), not the real SDK: connection, organization, ServiceConnection extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DocuWare.Services.Http;

namespace DocuWare.Platform.ServerClient
{
    /// <summary>A logged-in session against the local store of one server URI and organization.</summary>
    public sealed class ServiceConnection
    {
        private bool _getrennt;

        internal Speicher Speicher { get; }

        private ServiceConnection(Speicher speicher)
        {
            Speicher = speicher;
            // Organizations always holds exactly one entry, the organization opened at login,
            // whereas the SDK lists the organizations the server returns.
            Organizations = new[] { new Organization(this) };
        }

        /// <summary>
        /// Logs in. Throws an HttpRequestException (401) if the seed lists users and none matches user/password.
        /// The organization (default: the seed's) is created on first use with the seed's cabinets and workflows.
        /// </summary>
        public static ServiceConnection Create(Uri serviceUri, string userName, string password, string organization = null)
        {
            if (serviceUri == null) throw new ArgumentNullException(nameof(serviceUri));
            if (!serviceUri.IsAbsoluteUri) throw new ArgumentException("The service URI must be absolute.", nameof(serviceUri));
            return new ServiceConnection(Speicher.Oeffnen(serviceUri, userName, password, organization));
        }

        public Organization[] Organizations { get; }

        /// <summary>
        /// Disconnect only sets a flag that makes later calls through Pruefe throw; no server
        /// session is ended, unlike the SDK, which logs off.
        /// </summary>
        public void Disconnect() => _getrennt = true;

        internal Speicher Pruefe()
        {
            if (_getrennt) throw new InvalidOperationException("The service connection has been disconnected.");
            return Speicher;
        }
    }

    public sealed class Organization
    {
        private readonly ServiceConnection _verbindung;

        internal Organization(ServiceConnection verbindung)
        {
            _verbindung = verbindung;
            OrgDaten org = verbindung.Speicher.LeseOrg();
            Id = org.Id;
            Name = org.Name;
            Guid = org.Guid;
        }

        public string Id { get; }
        public string Name { get; }
        public string Guid { get; }

        public FileCabinets GetFileCabinetsFromFilecabinetsRelation()
        {
            OrgDaten org = _verbindung.Pruefe().LeseOrg();
            return new FileCabinets
            {
                // the list relation carries no fields; GetFileCabinetFromSelfRelation() loads them
                FileCabinet = org.Cabinets.Select(c => new FileCabinet(_verbindung, c, mitFeldern: false)).ToList()
            };
        }

        public Workflows GetWorkflowsFromWorkflowsRelation()
        {
            OrgDaten org = _verbindung.Pruefe().LeseOrg();
            return new Workflows { Workflow = org.Workflows.Select(w => new Workflow(_verbindung, w)).ToList() };
        }

        public Task<DeserializedHttpResponse<Workflows>> GetWorkflowsFromControllerWorkflowsRelationAsync() =>
            Task.FromResult(new DeserializedHttpResponse<Workflows>(GetWorkflowsFromWorkflowsRelation()));
    }

    /// <summary>Generated-style "GetFrom…" calls on the connection.</summary>
    public static class SchemaExtensions
    {
        /// <summary>Documents of a cabinet. <paramref name="q"/>: condition in the CompleteCondition syntax
        /// (e.g. <c>MANDANTENNUMMER = '10008' AND JAHR = '2026'</c>); <paramref name="sortOrder"/>: "FIELD [asc|desc]".</summary>
        public static Task<DeserializedHttpResponse<DocumentsQueryResult>> GetFromDocumentsForDocumentsQueryResultAsync(
            this ServiceConnection serviceConnection, string fileCabinetId, string q = null, string[] fields = null, string[] sortOrder = null,
            int? rootLevel = null, int? start = null, int? count = null, string format = null, bool? calculateTotalCount = null,
            string expression = null, bool? excludeSystemFields = null, bool? onlyOwnDocuments = null)
        {
            Speicher speicher = serviceConnection.Pruefe();
            CabinetDaten cabinet = speicher.Cabinet(fileCabinetId);
            Func<DokDaten, bool> filter = string.IsNullOrWhiteSpace(q) ? (_ => true) : Suche.Bedingung(q, cabinet);
            // rootLevel, format, calculateTotalCount, expression and onlyOwnDocuments are ignored
            // here, while the SDK passes them on to the server, so onlyOwnDocuments does not
            // narrow the result in this stub.
            var abfrage = new Abfrage(serviceConnection, cabinet, filter, start ?? 0, count ?? 50)
            {
                Sortierung = sortOrder,
                Felder = fields,
                OhneSystemfelder = excludeSystemFields == true
            };
            return Task.FromResult(new DeserializedHttpResponse<DocumentsQueryResult>(abfrage.Seite(abfrage.Start)));
        }

        public static Task<DeserializedHttpResponse<Document>> GetFromDocumentForDocumentAsync(this ServiceConnection serviceConnection, int documentId, string fileCabinetId)
        {
            Speicher speicher = serviceConnection.Pruefe();
            CabinetDaten cabinet = speicher.Cabinet(fileCabinetId);
            DokDaten d = speicher.LeseDok(documentId, cabinet.Id);
            return Task.FromResult(new DeserializedHttpResponse<Document>(new Document(serviceConnection, cabinet, d)));
        }

        public static Task<DeserializedHttpResponse<WorkflowTask>> GetFromWorkflowTaskForWorkflowTaskAsync(
            this ServiceConnection serviceConnection, string workflowId, string instanceId, string taskId,
            bool? includeDocumentFields = null, bool? markAsRead = null)
        {
            OrgDaten org = serviceConnection.Pruefe().LeseOrg();
            WorkflowDaten wf = org.Workflows.FirstOrDefault(w => string.Equals(w.Id, workflowId, StringComparison.OrdinalIgnoreCase))
                ?? throw Antwort.NichtGefunden("Workflow '" + workflowId + "' not found.");
            TaskDaten t = wf.Tasks.FirstOrDefault(x => string.Equals(x.Id, taskId, StringComparison.OrdinalIgnoreCase)
                                                     && (string.IsNullOrEmpty(instanceId) || string.Equals(x.InstanceId, instanceId, StringComparison.OrdinalIgnoreCase)))
                ?? throw Antwort.NichtGefunden("Task '" + taskId + "' of instance '" + instanceId + "' not found.");
            // includeDocumentFields and markAsRead are ignored, so no task is marked as read,
            // unlike the SDK call, which forwards markAsRead to the server.
            return Task.FromResult(new DeserializedHttpResponse<WorkflowTask>(new WorkflowTask(wf, t)));
        }
    }
}

namespace DocuWare.Platform.ServerClient.Extensions
{
    // 005 imports this namespace (VertraegeDocuWareService) but calls nothing from it; SchemaExtensions has to sit in
    // DocuWare.Platform.ServerClient because DocuWareAPI.cs names it without importing ".Extensions".
    internal static class NamensraumAnker
    {
    }
}
