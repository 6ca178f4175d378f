/*
 * Reads DocuWare workflows and their tasks without changing them, and turns tasks into flat
 * dictionaries for a user's task list or for diagnostics. GetUserTasksAsync lists the
 * organisation's workflows and pages through each workflow's tasks. It keeps tasks whose
 * recipient-like properties or name-value columns match identity strings derived from an email,
 * and maps each kept task into a fixed-shape dictionary with MapTask. The result is cached per
 * email in a process-wide dictionary for a short time. The task objects' shape is not assumed, so
 * most steps inspect public properties by reflection and swallow per-property exceptions; the
 * diagnostics methods walk the same path but return counts, samples and dumps instead of caching.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks;
using DocuWare.Platform.ServerClient;
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.LogikCS.DataBaseLogik;

namespace Ralvitix.LogikCS.DokuWare
{
    /// <summary>
    /// Read-only Workflow-Access.
    /// Uses the ServerClient API:
    ///   Organisation.GetWorkflowsFromWorkflowsRelation()
    ///   Workflow.GetWorkflowTasksFromTasksRelation() / PostToTasksRelationForWorkflowTasks(TasksQuery)
    /// There is deliberately no Post/Complete method.
    /// </summary>
    public class DocuWareWorkflows : DocuWareAPI
    {
        /// <summary>
        /// Both constructors only delegate to the base class, which supplies the organisation that
        /// every workflow call below reads from.
        /// </summary>
        public DocuWareWorkflows() { }

        public DocuWareWorkflows(Ralvitix.ModelsCS.WebClientKonfiguration config) : base(config) { }

        /// <summary>Per-process TTL cache for user task lists.
        /// Key = lowercase email; value = (expiry-utc, aggregated tasks).</summary>
        private static readonly ConcurrentDictionary<string, (DateTime Expires, List<Dictionary<string, object>> Data)>
            _userTasksCache = new ConcurrentDictionary<string, (DateTime Expires, List<Dictionary<string, object>> Data)>();
        /// <summary>
        /// A cache entry counts as fresh for this many seconds after it is written; expired entries
        /// are not removed, only overwritten by the next miss for the same email or dropped by
        /// ClearUserTasksCache.
        /// </summary>
        internal const int USER_TASKS_CACHE_TTL_SECONDS = 60;
        /// <summary>Page size used when reading tasks.</summary>
        internal const int MAX_PAGE_SIZE = 500;
        /// <summary>Cap on scanned tasks per workflow within a single GetUserTasksAsync call.</summary>
        internal const int MAX_TOTAL_PER_WORKFLOW = 5_000;

        /// <summary>
        /// Lowercase fragments tested with Contains against lowercased property names and
        /// name-value keys; any hit marks the field as a possible recipient, so "user" also selects
        /// names such as "username".
        /// </summary>
        private static readonly string[] RecipientNameHints = new[] { "recipient", "empfaeng", "empfäng", "bearbeit", "assign", "zugewiesen", "user", "owner", "benutzer", "sachbearbeiter" };
        /// <summary>
        /// FirstByHint scans hints in array order, so earlier hints win: a key containing
        /// "activityname" is preferred over one that only contains "name".
        /// </summary>
        private static readonly string[] TitleHints = new[] { "activityname", "activity", "taskname", "subject", "betreff", "title", "titel", "aktivit", "name" };
        /// <summary>
        /// Used by FirstDateByHint only when none of MapTask's explicit due-date keys holds a
        /// parseable date; only values DateTime.TryParse accepts count.
        /// </summary>
        private static readonly string[] DueHints = new[] { "due", "frist", "faellig", "fällig", "termin", "deadline", "wiedervorlage", "escal" };
        /// <summary>
        /// Consulted after the explicit instance-id keys; the broad "instance" entry matches any
        /// key containing that word.
        /// </summary>
        private static readonly string[] InstanceHints = new[] { "instanceid", "workflowinstanceid", "instance", "wiid" };
        /// <summary>
        /// When no key contains "taskid", any key containing "id" can supply the task id, including
        /// keys that name other identifiers.
        /// </summary>
        private static readonly string[] TaskIdHints = new[] { "taskid", "id", "guid" };
        /// <summary>
        /// Fallback for createdAt; if none of these yields a parseable date, MapTask stamps the
        /// current UTC time instead.
        /// </summary>
        private static readonly string[] CreatedHints = new[] { "created", "start", "datum", "received", "angelegt", "eingang" };

        /// <summary>Drop the entire user-tasks cache.</summary>
        public static void ClearUserTasksCache() => _userTasksCache.Clear();

        /// <summary>
        /// Synchronous list of the organisation's workflows; a null relation result gives null
        /// rather than an empty list.
        /// </summary>
        public List<Workflow> GetWorkFlows()
        {
            return _organisation.GetWorkflowsFromWorkflowsRelation()?.Workflow;
        }

        /// <summary>
        /// Checks the HTTP status: a non-success response gives null, which every caller here
        /// replaces with an empty list so the per-workflow loops simply do nothing.
        /// </summary>
        public async Task<List<Workflow>> GetWorkflowListeAsync()
        {
            DocuWare.Services.Http.DeserializedHttpResponse<Workflows> antwort = await _organisation.GetWorkflowsFromControllerWorkflowsRelationAsync().ConfigureAwait(false);
            return antwort.IsSuccessStatusCode ? antwort.Content.Workflow : null;
        }

        /// <summary>
        /// Reads the task relation without a TasksQuery, so no Count or Start is sent; the
        /// overloads below post one instead.
        /// </summary>
        public WorkflowTasks GetTasks(Workflow workflow) => workflow.GetWorkflowTasksFromTasksRelation();

        /// <summary>
        /// Count is the page size and Start the offset of the first task, starting at 0;
        /// GetUserTasksAsync advances Start by MAX_PAGE_SIZE per page.
        /// </summary>
        public static WorkflowTasks GetTasks(Workflow workflow, int count, int start)
        {
            return workflow.PostToTasksRelationForWorkflowTasks(new TasksQuery
            {
                Count = count,
                Start = start
            });
        }

        public static async Task<WorkflowTasks> GetTasksAsync(Workflow workflow)
        {
            return await workflow.GetWorkflowTasksFromTasksRelationAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The async paged call used by all three scanning methods in this class.
        /// </summary>
        public static async Task<WorkflowTasks> GetTasksAsync(Workflow workflow, int count, int start)
        {
            return await workflow.PostToTasksRelationForWorkflowTasksAsync(new TasksQuery
            {
                Count = count,
                Start = start
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Best-effort Inventar der DocuWare-Workflows. Liefert ein Dictionary mit Roh-Properties
        /// der Workflows, der WorkflowTasks-Container und der einzelnen Tasks.
        /// <paramref name="samplePerWorkflow"/> begrenzt die Anzahl Tasks pro Workflow.
        /// </summary>
        public async Task<Dictionary<string, object>> GetDiagnosticsAsync(int samplePerWorkflow = 8)
        {
            // Builds a nested dictionary: organisation guid and name, workflow count, and per
            // workflow a shallow property dump plus up to samplePerWorkflow tasks read from offset
            // 0.
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["orgGuid"] = TryProp(_organisation, "Guid");
            result["orgName"] = TryProp(_organisation, "Name");

            // A failed workflow listing yields workflowCount 0 and an empty workflows list rather
            // than an exception.
            var workflows = await GetWorkflowListeAsync().ConfigureAwait(false) ?? new List<Workflow>();
            result["workflowCount"] = workflows.Count;

            List<object> wfList = new List<object>();
            foreach (Workflow wf in workflows)
            {
                var wfEntry = new Dictionary<string, object>
                {
                    ["workflow"] = ShallowDump(wf),
                };
                // An error reading one workflow's tasks is stored in that workflow's entry under
                // tasksError, and the remaining workflows are still dumped.
                try
                {
                    var tasks = await GetTasksAsync(wf, samplePerWorkflow, 0).ConfigureAwait(false);
                    wfEntry["tasksContainer"] = ShallowDump(tasks);
                    // EnumerateAndDump stops at 50 items, so a samplePerWorkflow above 50 still
                    // shows at most 50 tasks.
                    wfEntry["taskItems"] = EnumerateAndDump(tasks);
                }
                catch (Exception ex)
                {
                    wfEntry["tasksError"] = ex.Message;
                }
                wfList.Add(wfEntry);
            }
            result["workflows"] = wfList;
            return result;
        }

        /// <summary>
        /// Returns the named public property's value as a string, or null when the object is null,
        /// lacks the property, holds null or the getter throws; the result is therefore always a
        /// string or null, which is why callers use "as string".
        /// </summary>
        private static object TryProp(object o, string name)
        {
            if (o == null) return null;
            PropertyInfo p = o.GetType().GetProperty(name);
            if (p == null) return null;
            try { return p.GetValue(o)?.ToString(); } catch { return null; }
        }

        /// <summary>
        /// Maps every public non-indexed instance property to a simplified value; a throwing getter
        /// is recorded as "&lt;err:ExceptionType&gt;" so one bad property does not hide the others.
        /// Null input gives an empty dictionary.
        /// </summary>
        private static Dictionary<string, object> ShallowDump(object o)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            if (o == null) return d;
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers need arguments and cannot be read with GetValue(o), so they are
                // skipped; the same check recurs in every reflection loop below.
                if (p.GetIndexParameters().Length != 0) continue;
                object val;
                try { val = p.GetValue(o); } catch (Exception ex) { d[p.Name] = "<err:" + ex.GetType().Name + ">"; continue; }
                d[p.Name] = Simplify(val);
            }
            return d;
        }

        /// <summary>
        /// Keeps strings, renders scalars with ToString, summarises enumerables by counting them
        /// and reduces other objects to their type name, so the dump never recurses. Example: a
        /// List of 3 tasks becomes "&lt;Liste:3 of List`1&gt;".
        /// </summary>
        private static object Simplify(object val)
        {
            if (val == null) return null;
            Type t = val.GetType();
            if (val is string s) return s;
            if (t.IsPrimitive || val is decimal || val is DateTime || val is DateTimeOffset || val is Guid || t.IsEnum)
                return val.ToString();
            if (val is System.Collections.IEnumerable list)
            {
                // The whole sequence is walked just to count it.
                int n = 0; foreach (var _ in list) n++;
                return "<Liste:" + n + " of " + t.Name + ">";
            }
            return "<" + t.Name + ">";
        }

        /// <summary>
        /// Iteriert Container-Items heuristisch: wenn der Container selbst IEnumerable ist, dann
        /// jedes Item durchgehen; sonst die Property "Task" bzw. jede IEnumerable-Property (außer Links) durchlaufen.
        /// Begrenzt auf 50 Items pro Container.
        /// </summary>
        private static List<object> EnumerateAndDump(object container)
        {
            List<object> items = new List<object>();
            if (container == null) return items;
            // Strings are excluded because they are enumerable as characters; an empty enumerable
            // container falls through to the property-based search.
            if (container is System.Collections.IEnumerable direct && !(container is string))
            {
                foreach (object item in direct) { items.Add(ShallowDump(item)); if (items.Count >= 50) break; }
                if (items.Count > 0) return items;
            }
            // Property "Task" auf WorkflowTasks ist die Item-Liste
            PropertyInfo inner = container.GetType().GetProperty("Task");
            if (inner != null)
            {
                try
                {
                    var val = inner.GetValue(container);
                    if (val is System.Collections.IEnumerable en2 && !(val is string))
                    {
                        foreach (var item in en2) { items.Add(ShallowDump(item)); if (items.Count >= 50) break; }
                        if (items.Count > 0) return items;
                    }
                }
                catch { /* ignorieren */ }
            }
            // Last resort: the first non-empty enumerable property other than Links supplies the
            // items, so the container's link collection is never returned as its tasks.
            foreach (PropertyInfo p in container.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length != 0) continue;
                if (string.Equals(p.Name, "Links", StringComparison.OrdinalIgnoreCase)) continue;
                object val;
                try { val = p.GetValue(container); } catch { continue; }
                if (val is System.Collections.IEnumerable en && !(val is string))
                {
                    foreach (object item in en) { items.Add(ShallowDump(item)); if (items.Count >= 50) break; }
                    if (items.Count > 0) return items;
                }
            }
            // An empty list here means none of the three sources produced an item.
            return items;
        }

        /// <summary>
        /// User-zentrierter Read: alle Tasks, die an diese E-Mail-Adresse (oder die abgeleitete
        /// Identität aus dem E-Mail-Local-Part) adressiert sind, sammeln. Iteriert über alle Workflows,
        /// paginiert pro Workflow mit <see cref="MAX_PAGE_SIZE"/> bis höchstens
        /// <see cref="MAX_TOTAL_PER_WORKFLOW"/> und cached das Ergebnis via
        /// <see cref="_userTasksCache"/> für <see cref="USER_TASKS_CACHE_TTL_SECONDS"/> Sekunden.
        /// Jeder Eintrag trägt <c>canComplete:false</c>; <c>sourceUrl</c> zeigt aufs DocuWare-Web-Portal.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetUserTasksAsync(string email, System.Threading.CancellationToken ct = default)
        {
            var outTasks = new List<Dictionary<string, object>>();
            // A blank or null email returns an empty list without touching the cache or the
            // server.
            if (string.IsNullOrWhiteSpace(email)) return outTasks;

            // Trimming and lowercasing make inputs that differ only in case or surrounding spaces
            // share one cache entry.
            string cacheKey = email.Trim().ToLowerInvariant();
            // A hit is used only while its stored expiry is still in the future; otherwise the
            // full scan runs and replaces the entry.
            if (_userTasksCache.TryGetValue(cacheKey, out var cached) && cached.Expires > DateTime.UtcNow)
            {
                // Only the list is new; the task dictionaries inside it are the same instances
                // held by the cache.
                return new List<Dictionary<string, object>>(cached.Data); // Defensive copy, then return.
            }

            // Identity strings, organisation guid and portal base URL are computed once and reused
            // for every task mapped below.
            List<string> ids = CandidateIdentifiers(email);
            string orgGuid = TryProp(_organisation, "Guid") as string;
            string baseUrl = GetDocuWareBaseUrl();

            // Cancellation is checked before the listing, per workflow and per page; the token is
            // not passed to the HTTP calls themselves.
            ct.ThrowIfCancellationRequested();
            var workflows = await GetWorkflowListeAsync().ConfigureAwait(false) ?? new List<Workflow>();
            foreach (Workflow wf in workflows)
            {
                ct.ThrowIfCancellationRequested();
                string wfName = TryProp(wf, "Name") as string;
                // The first non-null of Id, Guid or WorkflowId; it becomes the wid parameter of
                // deep links and a title fallback.
                string wfId = FirstStringProp(wf, new[] { "Id", "Guid", "WorkflowId" });

                int start = 0;
                int aggregatedInWf = 0;
                // Paging stops once MAX_TOTAL_PER_WORKFLOW tasks were scanned: with 500 per page
                // and a cap of 5,000, at most ten pages are read per workflow, at offsets 0
                // through 4,500.
                while (aggregatedInWf < MAX_TOTAL_PER_WORKFLOW)
                {
                    ct.ThrowIfCancellationRequested();
                    object tasksContainer;
                    try
                    {
                        tasksContainer = await GetTasksAsync(wf, MAX_PAGE_SIZE, start).ConfigureAwait(false);
                    }
                    catch
                    {
                        // Tasks already collected from earlier pages of this workflow stay in the
                        // result.
                        break; // ein einzelner Workflow darf nicht alle anderen abreißen.
                    }

                    int pageCount = 0;
                    // Every task on the page is counted whether or not it matches, so the cap and
                    // the last-page test depend on scanned tasks, not matches.
                    foreach (object task in EnumerateRaw(tasksContainer))
                    {
                        pageCount++;
                        if (TaskBelongsToUser(task, ids))
                        {
                            outTasks.Add(MapTask(task, wfName, wfId, orgGuid, baseUrl));
                        }
                    }

                    aggregatedInWf += pageCount;
                    // When a workflow holds an exact multiple of 500 tasks, one more request
                    // returns an empty page before the loop ends.
                    if (pageCount < MAX_PAGE_SIZE) break; // Letzte Seite erreicht.
                    start += MAX_PAGE_SIZE;
                }
            }

            // The entry is written even for an empty result and holds its own copy, so the list
            // returned to this caller is independent of the cache. Concurrent callers for the same
            // email can both scan; the last write wins.
            _userTasksCache[cacheKey] = (DateTime.UtcNow.AddSeconds(USER_TASKS_CACHE_TTL_SECONDS), new List<Dictionary<string, object>>(outTasks));
            return outTasks;
        }

        /// <summary>
        /// Diagnose-Variante: liefert die Liste der versuchten Identitäts-Strings, pro Workflow die Anzahl
        /// gescannter und passender Tasks sowie Beispiel-Werte der empfänger-verdächtigen Properties.
        /// </summary>
        public async Task<Dictionary<string, object>> GetUserTasksDiagnosticsAsync(string email, int maxPerWorkflow = 200, int sampleValuesPerWorkflow = 5, System.Threading.CancellationToken ct = default)
        {
            // Runs the same matching as GetUserTasksAsync but reads only one page of
            // maxPerWorkflow tasks per workflow from offset 0, bypasses the cache, and records
            // per-workflow scan and match counts.
            var result = new Dictionary<string, object>();
            if (string.IsNullOrWhiteSpace(email))
            {
                result["error"] = "missing_email";
                return result;
            }
            List<string> ids = CandidateIdentifiers(email);
            result["email"] = email;
            result["identifiersTried"] = ids;
            // Included so the output shows which name fragments counted as recipient fields.
            result["recipientNameHints"] = RecipientNameHints;

            string orgGuid = TryProp(_organisation, "Guid") as string;
            string baseUrl = GetDocuWareBaseUrl();
            result["orgGuid"] = orgGuid;

            List<Dictionary<string, object>> matched = new List<Dictionary<string, object>>();
            List<object> perWorkflow = new List<object>();

            ct.ThrowIfCancellationRequested();
            var workflows = await GetWorkflowListeAsync().ConfigureAwait(false) ?? new List<Workflow>();
            foreach (Workflow wf in workflows)
            {
                ct.ThrowIfCancellationRequested();
                string wfName = TryProp(wf, "Name") as string;
                string wfId = FirstStringProp(wf, new[] { "Id", "Guid", "WorkflowId" });
                var wfEntry = new Dictionary<string, object>
                {
                    ["workflowName"] = wfName,
                    ["workflowId"] = wfId
                };
                object tasksContainer;
                try
                {
                    // One request per workflow; tasks beyond maxPerWorkflow are neither scanned
                    // nor matched.
                    tasksContainer = await GetTasksAsync(wf, maxPerWorkflow, 0).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Unlike GetUserTasksAsync, a failing workflow is listed with its error
                    // message instead of being skipped silently.
                    wfEntry["error"] = ex.Message;
                    perWorkflow.Add(wfEntry);
                    continue;
                }
                int scanned = 0;
                int matchedInWf = 0;
                List<object> recipientSamples = new List<object>();
                foreach (object t in EnumerateRaw(tasksContainer))
                {
                    scanned++;
                    // Samples come from the first sampleValuesPerWorkflow tasks in page order,
                    // whether or not they match.
                    if (recipientSamples.Count < sampleValuesPerWorkflow)
                    {
                        recipientSamples.Add(CollectRecipientFieldValues(t));
                    }
                    if (TaskBelongsToUser(t, ids))
                    {
                        matchedInWf++;
                        matched.Add(MapTask(t, wfName, wfId, orgGuid, baseUrl));
                    }
                }
                wfEntry["scanned"] = scanned;
                wfEntry["matched"] = matchedInWf;
                wfEntry["recipientFieldSamples"] = recipientSamples;
                perWorkflow.Add(wfEntry);
            }

            result["totalMatched"] = matched.Count;
            result["tasks"] = matched;
            result["workflows"] = perWorkflow;
            return result;
        }

        /// <summary>
        /// Sammelt Werte aller Properties / Name-Wert-Items eines Tasks, deren Name auf einen
        /// Empfänger hindeutet. Genutzt nur fuer Diagnose.
        /// </summary>
        private static Dictionary<string, object> CollectRecipientFieldValues(object task)
        {
            var dict = new Dictionary<string, object>();
            if (task == null) return dict;
            // First pass: properties whose lowercased name contains a recipient hint, each
            // snapshotted one level deep.
            foreach (PropertyInfo prop in task.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.GetIndexParameters().Length != 0) continue;
                string nameLower = prop.Name.ToLowerInvariant();
                if (!RecipientNameHints.Any(h => nameLower.Contains(h))) continue;
                object val;
                try { val = prop.GetValue(task); } catch { continue; }
                dict[prop.Name] = SnapshotForDiagnostics(val, depth: 1);
            }
            // Alle Name-Wert-Paare sammeln; empfänger-verdächtige Schlüssel zusätzlich als
            // dict["columnValue:" + <Key>] ablegen.
            var allFieldValues = new Dictionary<string, object>();
            // A key that occurs more than once keeps the last value seen, because each assignment
            // overwrites the previous one.
            foreach (var kvp in EnumerateNameValuePairs(task))
            {
                object val2 = SnapshotForDiagnostics(kvp.Value, depth: 1);
                allFieldValues[kvp.Key] = val2;
                string keyLower = kvp.Key?.ToLowerInvariant() ?? string.Empty;
                if (RecipientNameHints.Any(h => keyLower.Contains(h)))
                {
                    dict["columnValue:" + kvp.Key] = val2;
                }
            }
            if (allFieldValues.Count > 0) dict["_allColumnValues"] = allFieldValues;

            // Für jede Listen-Property: Item-Typ, Anzahl und die Property-Werte des ersten Items dumpen.
            var iterableProps = new Dictionary<string, object>();
            // A list whose first element is null is skipped entirely, even when later elements are
            // set, because only the first element is inspected.
            foreach (PropertyInfo prop in task.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.GetIndexParameters().Length != 0) continue;
                object val;
                try { val = prop.GetValue(task); } catch { continue; }
                if (!(val is System.Collections.IEnumerable list) || val is string) continue;
                object firstItem = null;
                int listCount = 0;
                // Walks the whole list to count it while keeping only its first element.
                foreach (object item in list) { if (listCount == 0) firstItem = item; listCount++; }
                if (firstItem == null) continue;

                var itemDict = new Dictionary<string, object>();
                itemDict["__itemType"] = firstItem.GetType().Name;
                itemDict["__listCount"] = listCount;
                foreach (PropertyInfo ip in firstItem.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (ip.GetIndexParameters().Length != 0) continue;
                    object iv;
                    try { iv = ip.GetValue(firstItem); } catch { continue; }
                    if (iv == null) { itemDict[ip.Name] = null; continue; }
                    // Formatting mirrors Simplify: Guids become strings, scalars use ToString,
                    // nested lists are only counted, as in "<Liste:2 of List`1>", and other
                    // objects become "<TypeName>".
                    if (iv is string ivs) itemDict[ip.Name] = ivs;
                    else if (iv is Guid igid) itemDict[ip.Name] = igid.ToString();
                    else if (iv.GetType().IsPrimitive || iv is decimal || iv is DateTime || iv is DateTimeOffset || iv.GetType().IsEnum)
                        itemDict[ip.Name] = iv.ToString();
                    else if (iv is System.Collections.IEnumerable ie && !(iv is string))
                    {
                        int ic = 0; foreach (var x in ie) ic++;
                        itemDict[ip.Name] = $"<Liste:{ic} of {iv.GetType().Name}>";
                    }
                    else itemDict[ip.Name] = $"<{iv.GetType().Name}>";
                }
                iterableProps[prop.Name] = itemDict;
            }
            if (iterableProps.Count > 0) dict["_iterablePropSamples"] = iterableProps;

            return dict;
        }

        /// <summary>
        /// Begrenzter Snapshot fuer Diagnose-Werte. Primitives und Strings direkt ausgeben;
        /// Listen: bis zu 10 Elemente; komplexe Typen: bis zu <c>depth</c> Ebenen nach einfachen Eigenschaften
        /// auflösen, dann mit <c>&lt;Typ&gt;</c> abschneiden.
        /// </summary>
        private static object SnapshotForDiagnostics(object val, int depth)
        {
            if (val == null) return null;
            if (val is string s) return s;
            Type t = val.GetType();
            if (t.IsPrimitive || val is decimal || val is DateTime || val is DateTimeOffset || val is Guid || t.IsEnum)
                return val.ToString();
            // Enumerables are cut at 10 elements. With depth 1, as every caller passes, elements
            // are snapshotted at depth 0, so scalars and strings stay readable while nested
            // objects become "<TypeName>".
            if (val is System.Collections.IEnumerable list)
            {
                // erste paar Elemente
                List<object> items = new List<object>();
                foreach (object o in list) { items.Add(depth > 0 ? SnapshotForDiagnostics(o, depth - 1) : $"<{o?.GetType().Name ?? "null"}>"); if (items.Count >= 10) break; }
                return items;
            }
            // At depth 0 a complex object is reduced to its type name; otherwise only its string,
            // Guid and scalar properties are listed, and null or complex property values are
            // dropped.
            if (depth <= 0) return $"<{t.Name}>";
            var d = new Dictionary<string, object>();
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length != 0) continue;
                object inner;
                try { inner = p.GetValue(val); } catch { continue; }
                if (inner == null) continue;
                if (inner is string istr) d[p.Name] = istr;
                else if (inner is Guid ig) d[p.Name] = ig.ToString();
                else if (inner.GetType().IsPrimitive || inner is decimal || inner is DateTime || inner is DateTimeOffset || inner.GetType().IsEnum)
                    d[p.Name] = inner.ToString();
            }
            return d;
        }

        /// <summary>
        /// Builds lowercase identity strings: the full address, the part before the first @, and,
        /// when that part splits on '.', '_' or '-' into at least two pieces, "first last", "last
        /// first" and "first.last". Example: "first.middle.last@host" yields the full address,
        /// "first.middle.last", "first last", "last first" and "first.last"; middle pieces are
        /// ignored.
        /// </summary>
        private static List<string> CandidateIdentifiers(string email)
        {
            var ids = new List<string>();
            string lower = email.Trim().ToLowerInvariant();
            if (lower.Length == 0) return ids;
            ids.Add(lower);
            // Without an @ the whole trimmed input is the local part and is added a second time;
            // Distinct removes it, as it does when the local part already equals first.last.
            string local = lower.Contains('@') ? lower.Substring(0, lower.IndexOf('@')) : lower;
            if (local.Length > 0) ids.Add(local);
            string[] chunks = local.Split(new[] { '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (chunks.Length >= 2)
            {
                string first = chunks[0];
                string last = chunks[chunks.Length - 1];
                ids.Add(first + " " + last);
                ids.Add(last + " " + first);
                ids.Add(first + "." + last);
            }
            return ids.Distinct().ToList();
        }

        /// <summary>
        /// Returns true at the first recipient-like field whose value matches an identity; property
        /// names are checked before name-value pairs, and fields without a recipient hint are never
        /// examined, so an identity appearing only in a subject field does not count.
        /// </summary>
        private static bool TaskBelongsToUser(object task, List<string> ids)
        {
            if (task == null || ids.Count == 0) return false;

            // 1. Properties mit Empfänger-Hints im Namen: Wert (auch Listen / eine Ebene tiefer) gegen ids prüfen.
            foreach (PropertyInfo prop in task.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.GetIndexParameters().Length != 0) continue;
                string nameLower = prop.Name.ToLowerInvariant();
                if (!RecipientNameHints.Any(h => nameLower.Contains(h))) continue;
                object val;
                try { val = prop.GetValue(task); } catch { continue; }
                // Depth 1 accepts a string, a list of strings, or an object whose string
                // properties hold the identity, but nothing nested deeper.
                if (ValueMatchesAny(val, ids, depth: 1))
                {
                    return true;
                }
            }

            // 2. Name-Wert-Paare aus Listen-Properties: wenn der Key auf einen Empfänger
            //    hindeutet, prüfen wir den Wert.
            foreach (var kvp in EnumerateNameValuePairs(task))
            {
                string keyLower = kvp.Key?.ToLowerInvariant() ?? string.Empty;
                if (!RecipientNameHints.Any(h => keyLower.Contains(h))) continue;
                if (ValueMatchesAny(kvp.Value, ids, depth: 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Yields (key, value) pairs from any IEnumerable property whose items carry a
        /// name property (Id / ItemFieldName / FieldName / Name / Key) and a value property
        /// (Value / Item / FieldValue). Try-loop guards avoid throwing on shapes we don't recognise.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> EnumerateNameValuePairs(object task)
        {
            // Lazy iterator, so reflection runs again each time it is enumerated; MapTask and
            // TaskBelongsToUser each enumerate it afresh. Every non-string enumerable property is
            // scanned, so pairs can come from several collections.
            if (task == null) yield break;
            foreach (PropertyInfo prop in task.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.GetIndexParameters().Length != 0) continue;
                object val;
                try { val = prop.GetValue(task); } catch { continue; }
                if (!(val is System.Collections.IEnumerable list)) continue;
                if (val is string) continue;
                foreach (object item in list)
                {
                    if (item == null) continue;
                    Type t = item.GetType();
                    // The first existing property name in each list decides the key and value, so
                    // an item with both Id and Name is keyed by Id.
                    PropertyInfo nameProp = t.GetProperty("Id") ?? t.GetProperty("ItemFieldName") ?? t.GetProperty("FieldName") ?? t.GetProperty("Name") ?? t.GetProperty("Key");
                    PropertyInfo valueProp = t.GetProperty("Value") ?? t.GetProperty("Item") ?? t.GetProperty("FieldValue");
                    // Items lacking a key or value property are skipped, as are items whose
                    // getters throw or whose key is empty; a null value is still yielded.
                    if (nameProp == null || valueProp == null) continue;
                    string key;
                    try { key = nameProp.GetValue(item)?.ToString() ?? string.Empty; } catch { continue; }
                    object value;
                    try { value = valueProp.GetValue(item); } catch { continue; }
                    if (key.Length == 0) continue;
                    yield return new KeyValuePair<string, object>(key, value);
                }
            }
        }

        /// <summary>
        /// Wortgrenzen-fester Substring-Match (case-insensitive, ordinale Suche):
        /// Treffer nur, wenn links UND rechts der Nadel eine Wortgrenze liegt.
        /// </summary>
        internal static bool ContainsAsWord(string haystack, string needle)
        {
            // Both strings are lowercased and searched ordinally; each occurrence is tested for a
            // boundary on both sides, and the search resumes one character later so overlapping
            // occurrences are tried. Example: "abc" in "abcd, abc@host" fails at index 0 because
            // 'd' follows, then succeeds at index 6 between ' ' and '@'.
            if (haystack == null || needle == null) return false;
            if (needle.Length == 0) return false;
            string h = haystack.ToLowerInvariant();
            string n = needle.ToLowerInvariant();
            int idx = 0;
            while ((idx = h.IndexOf(n, idx, StringComparison.Ordinal)) >= 0)
            {
                bool leftOk = idx == 0 || IsBoundary(h[idx - 1]);
                int after = idx + n.Length;
                bool rightOk = after == h.Length || IsBoundary(h[after]);
                if (leftOk && rightOk) return true;
                idx++;
            }
            return false;
        }

        /// <summary>
        /// Only whitespace and , ; . / @ count as boundaries, besides the string ends; hyphens,
        /// underscores and parentheses do not, so "abc" is not found as a word in "abc-def".
        /// </summary>
        private static bool IsBoundary(char c) =>
            char.IsWhiteSpace(c) || c == ',' || c == ';' || c == '.' || c == '/' || c == '@';

        /// <summary>
        /// Liefert <c>true</c>, wenn einer der Identitäts-Strings (aus
        /// <see cref="CandidateIdentifiers"/>) gleich oder als Wortgrenzen-Substring (case-insensitive)
        /// in <paramref name="haystack"/> auftaucht. Identitäts-Strings unter 4 Zeichen erfordern
        /// exakte Gleichheit.
        /// </summary>
        internal static bool AnyIdMatches(string haystack, List<string> ids)
        {
            // Only the haystack is lowercased here, so ids must already be lowercase, as
            // CandidateIdentifiers produces them. Null or empty ids are skipped.
            if (string.IsNullOrEmpty(haystack) || ids == null) return false;
            string hk = haystack.ToLowerInvariant();
            foreach (string id in ids)
            {
                if (string.IsNullOrEmpty(id)) continue;
                // Example: "ab" never matches "ab cdef", while "cdef" does, because it is longer
                // than three characters and bounded by a space and the end of the string.
                if (id.Length <= 3) { if (hk == id) return true; continue; }
                if (hk == id || ContainsAsWord(hk, id)) return true;
            }
            return false;
        }

        /// <summary>
        /// Strings are matched directly and scalars never match; anything else is rejected at depth
        /// 0. At depth 1, list elements are checked at depth 0, so only string elements can match,
        /// while an object's string properties are tested directly. A list of objects holding name
        /// strings therefore never matches.
        /// </summary>
        private static bool ValueMatchesAny(object val, List<string> ids, int depth)
        {
            if (val == null) return false;
            if (val is string s) return AnyIdMatches(s, ids);
            Type t = val.GetType();
            if (t.IsPrimitive || val is decimal || val is Guid || val is DateTime || val is DateTimeOffset || t.IsEnum) return false;
            if (depth <= 0) return false;
            if (val is System.Collections.IEnumerable enumerable)
            {
                foreach (object inner in enumerable)
                {
                    if (ValueMatchesAny(inner, ids, depth - 1)) return true;
                }
                return false;
            }
            foreach (PropertyInfo innerProp in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (innerProp.GetIndexParameters().Length != 0) continue;
                object pv;
                try { pv = innerProp.GetValue(val); } catch { continue; }
                if (pv is string ps && AnyIdMatches(ps, ids)) return true;
            }
            return false;
        }

        internal static Dictionary<string, object> MapTask(object task, string wfName, string wfId, string orgGuid, string baseUrl)
        {
            // ci is the same dictionary instance as props, so the name-value pairs added below
            // land in the dictionary that Get, Date and the hint searches read.
            var props = SafeProps(task);
            // Matching der Feldnamen erfolgt case-insensitive.
            var ci = props;
            // Get returns the first listed key with a non-blank value; Date instead needs a value
            // DateTime.TryParse accepts under the current culture and re-emits it in round-trip
            // "o" format.
            string Get(params string[] keys)
            {
                foreach (var k in keys)
                    if (ci.TryGetValue(k, out var v) && !string.IsNullOrWhiteSpace(v)) return v;
                return null;
            }
            string Date(params string[] keys)
            {
                foreach (var k in keys)
                    if (ci.TryGetValue(k, out var raw) && DateTime.TryParse(raw, out var d)) return d.ToString("o");
                return null;
            }

            // Name-Wert-Paare der Listen-Properties zu den Properties hinzufügen,
            // damit die Suche unten auch DocuWare-Spaltenwerte findet.
            foreach (var kvp in EnumerateNameValuePairs(task))
            {
                if (string.IsNullOrEmpty(kvp.Key)) continue;
                string val = ExtractScalarString(kvp.Value);
                if (val != null) ci[kvp.Key] = val;
            }

            // Explicit keys come first, then any key containing an instance hint.
            string instanceId = Get("WF_Workflow_Instance_Id", "InstanceId") ?? FirstByHint(ci, InstanceHints);
            // Falls back to the instance id and finally to a fresh GUID, so a task with neither
            // gets a different id on every scan, including after each cache expiry.
            string taskId = FirstByHint(ci, TaskIdHints) ?? instanceId ?? Guid.NewGuid().ToString();
            string title = Get("BEZEICHNUNG_BETREFF", "WF_Activity", "Betreff", "Subject", "Titel", "Title", "TaskName") ?? FirstByHint(ci, TitleHints);
            // Title order: known column names, then any key with a title hint, then the workflow
            // name, then a generated label from workflow id, instance id or task id.
            if (title == null) title = !string.IsNullOrWhiteSpace(wfName) ? wfName : "DocuWare-Workflow " + (wfId ?? instanceId ?? taskId ?? "unbenannt");

            // Earlier keys take precedence: when both FRISTENDE and WF_Reminder_Date parse,
            // FRISTENDE is used.
            string dueDate = Date("FRISTENDE", "WF_Expiration_Date", "WF_Reminder_Date", "WIEDERVORLAGEAM") ?? FirstDateByHint(ci, DueHints);
            string createdAt = Date("WF_Received_On", "EINGANGSDATUM", "DOKUMENTDATUM", "DWSTOREDATETIME") ?? FirstDateByHint(ci, CreatedHints);

            // Points at a specific task only when both organisation guid and instance id are
            // known; otherwise the link falls back to the workflow list or the bare web client
            // path.
            string deepLink = BuildTaskDeepLink(baseUrl, orgGuid, wfId, instanceId);

            // Mandanten-Kontext als Kurzzeile in der Description, falls vorhanden.
            ci.TryGetValue("MANDANTENNAME", out string mdName);
            ci.TryGetValue("MANDANTENNUMMER", out string mdNr);
            // Description becomes "workflow — MANDANTENNAME (MANDANTENNUMMER)" only when the name
            // is present; a number without a name is left out of the description but still goes
            // into context.
            string description = wfName;
            if (!string.IsNullOrWhiteSpace(mdName))
            {
                description = wfName + " — " + mdName;
                if (!string.IsNullOrWhiteSpace(mdNr)) description += " (" + mdNr + ")";
            }

            var context = new Dictionary<string, object>();
            if (!string.IsNullOrWhiteSpace(wfName)) context["Workflow"] = wfName;
            if (!string.IsNullOrWhiteSpace(mdName)) context["Mandant"] = mdName;
            if (!string.IsNullOrWhiteSpace(mdNr)) context["MandantNr"] = mdNr;

            // Every task gets the same shape; priority, status and canComplete are fixed values
            // and are not read from the task.
            return new Dictionary<string, object>
            {
                ["id"] = taskId,
                ["title"] = title,
                ["description"] = description,
                ["dueDate"] = dueDate,
                ["priority"] = "normal",
                ["status"] = "open",
                ["createdAt"] = createdAt ?? DateTime.UtcNow.ToString("o"),
                ["canComplete"] = false,
                ["sourceUrl"] = deepLink,
                ["context"] = context,
            };
        }

        /// <summary>
        /// Extract a plain scalar string from an opaque item: handles strings (verbatim),
        /// raw primitives and wrappers with Item/Value/RawValue. Returns null if no
        /// scalar could be found so the caller drops the entry.
        /// </summary>
        private static string ExtractScalarString(object val)
        {
            if (val == null) return null;
            if (val is string s) return s;
            Type t = val.GetType();
            if (t.IsPrimitive || val is decimal || val is DateTime || val is DateTimeOffset || val is Guid || t.IsEnum)
                return val.ToString();
            // Tried in the order Item, Value, RawValue; the first holding a string or scalar wins,
            // and nested wrappers are not unwrapped further.
            foreach (string pn in new[] { "Item", "Value", "RawValue" })
            {
                PropertyInfo p = t.GetProperty(pn);
                if (p == null) continue;
                object inner;
                try { inner = p.GetValue(val); } catch { continue; }
                if (inner == null) continue;
                if (inner is string istr) return istr;
                Type it = inner.GetType();
                if (it.IsPrimitive || inner is decimal || inner is DateTime || inner is DateTimeOffset || inner is Guid || it.IsEnum)
                    return inner.ToString();
            }
            return null;
        }

        /// <summary>
        /// Keeps only strings, primitives, decimals, enums, DateTime, DateTimeOffset and Guids
        /// under case-insensitive keys; dates are stored in round-trip "o" format so MapTask's Date
        /// helper can parse them back. Null and complex values are omitted.
        /// </summary>
        private static Dictionary<string, string> SafeProps(object o)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (o == null) return d;
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length != 0) continue;
                object val;
                try { val = p.GetValue(o); } catch { continue; }
                if (val == null) continue;
                Type t = val.GetType();
                if (val is string || t.IsPrimitive || val is decimal || t.IsEnum) d[p.Name] = val.ToString();
                else if (val is DateTime dt) d[p.Name] = dt.ToString("o");
                else if (val is DateTimeOffset dto) d[p.Name] = dto.ToString("o");
                else if (val is Guid g) d[p.Name] = g.ToString();
            }
            return d;
        }

        /// <summary>
        /// Hints form the outer loop, so the earliest hint with any non-blank matching key wins;
        /// among keys matching the same hint, the dictionary's enumeration order decides.
        /// </summary>
        private static string FirstByHint(Dictionary<string, string> props, string[] hints)
        {
            foreach (var hint in hints)
                foreach (var kvp in props)
                    if (kvp.Key.ToLowerInvariant().Contains(hint) && !string.IsNullOrWhiteSpace(kvp.Value)) return kvp.Value;
            return null;
        }

        /// <summary>
        /// Same order rules as FirstByHint, but a key whose value does not parse as a date is
        /// passed over for later keys or hints.
        /// </summary>
        private static string FirstDateByHint(Dictionary<string, string> props, string[] hints)
        {
            foreach (var hint in hints)
                foreach (var kvp in props)
                    if (kvp.Key.ToLowerInvariant().Contains(hint) && DateTime.TryParse(kvp.Value, out var d)) return d.ToString("o");
            return null;
        }

        /// <summary>
        /// Returns the first named property with a non-null value as a string; unlike TryProp, a
        /// throwing getter moves on to the next name instead of ending the search.
        /// </summary>
        private static string FirstStringProp(object o, string[] names)
        {
            foreach (string n in names)
            {
                PropertyInfo p = o.GetType().GetProperty(n);
                if (p == null) continue;
                try
                {
                    object val = p.GetValue(o);
                    if (val != null) return val.ToString();
                }
                catch { /* ignorieren */ }
            }
            return null;
        }

        /// <summary>
        /// Same search order as EnumerateAndDump (the container itself, then its Task property,
        /// then the first non-empty enumerable property other than Links), but returns raw items
        /// without the 50-item cap, so a full page reaches the matcher.
        /// </summary>
        private static List<object> EnumerateRaw(object container)
        {
            var items = new List<object>();
            if (container == null) return items;
            if (container is System.Collections.IEnumerable direct && !(container is string))
            {
                foreach (object item in direct) items.Add(item);
                if (items.Count > 0) return items;
            }
            PropertyInfo inner = container.GetType().GetProperty("Task");
            if (inner != null)
            {
                try
                {
                    if (inner.GetValue(container) is System.Collections.IEnumerable innerList && !(innerList is string))
                    {
                        foreach (object item in innerList) items.Add(item);
                        if (items.Count > 0) return items;
                    }
                }
                catch { /* ignorieren */ }
            }
            foreach (PropertyInfo p in container.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length != 0) continue;
                if (string.Equals(p.Name, "Links", StringComparison.OrdinalIgnoreCase)) continue;
                object val;
                try { val = p.GetValue(container); } catch { continue; }
                if (val is System.Collections.IEnumerable list && !(val is string))
                {
                    foreach (object item in list) items.Add(item);
                    if (items.Count > 0) return items;
                }
            }
            return items;
        }

        /// <summary>
        /// Deeplink ins DocuWare-Webportal auf den Integration-Dialog des Workflows (p=WFST) bzw.
        /// die Workflow-Liste (p=WORKFLOW).
        /// </summary>
        internal static string BuildTaskDeepLink(string baseUrl, string orgGuid, string workflowId, string instanceId)
        {
            // A blank base URL gives an empty string, which MapTask passes through as sourceUrl.
            if (string.IsNullOrWhiteSpace(baseUrl)) return string.Empty;
            // Trailing slashes and a trailing /Platform segment are removed so the segment is not
            // doubled: a base ending in "/Platform/" becomes the part before it, then gets
            // "/Platform/WebClient/..." appended.
            string trimmed = baseUrl.TrimEnd('/');
            if (trimmed.EndsWith("/Platform", StringComparison.OrdinalIgnoreCase))
                trimmed = trimmed.Substring(0, trimmed.Length - "/Platform".Length);
            if (!string.IsNullOrWhiteSpace(orgGuid) && !string.IsNullOrWhiteSpace(instanceId))
            {
                // Culture is fixed to de-DE; organisation guid, instance id and workflow id are
                // escaped as query data, and wid is added only when a workflow id is known.
                string link = trimmed + "/Platform/WebClient/" + Uri.EscapeDataString(orgGuid) + "/Integration?culture=de-DE&p=WFST";
                link += "&wiid=" + Uri.EscapeDataString(instanceId);
                if (!string.IsNullOrWhiteSpace(workflowId)) link += "&wid=" + Uri.EscapeDataString(workflowId);
                return link;
            }
            if (!string.IsNullOrWhiteSpace(orgGuid))
            {
                return trimmed + "/Platform/WebClient/" + Uri.EscapeDataString(orgGuid) + "/Integration?culture=de-DE&p=WORKFLOW";
            }
            return trimmed + "/Platform/WebClient/";
        }

        /// <summary>
        /// Returns the Wert of the parameter named exactly DocuWare_ApiUrl (case-sensitive); a
        /// missing parameter or any exception gives null, which makes BuildTaskDeepLink return an
        /// empty string.
        /// </summary>
        private static string GetDocuWareBaseUrl()
        {
            try
            {
                var globalConfig = new Config();
                return globalConfig.GetAlleParameter().FirstOrDefault(x => x.Name == "DocuWare_ApiUrl")?.Wert;
            }
            catch { return null; }
        }
    }
}
