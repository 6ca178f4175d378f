/*
 * Collects a user's open OneClick items from five sources (workflows, service agreements, tray
 * documents, conversations and receipts) and reshapes each record into a flat dictionary with id,
 * title, description, dueDate, priority, status, createdAt, canComplete, sourceUrl and context
 * keys. GetUserTasksAsync first resolves the email to a member id through a member map built from
 * FetchMembersArrayAsync. It then starts the source fetchers concurrently through SafeFetchAsync
 * and concatenates their lists in a fixed order. Two static caches, shared by every instance in
 * the process, hold the member map per bearer org for ten minutes and the merged task list per
 * org, SDN project, SDN org and email for one minute. GetUserTasksDiagnosticsAsync runs the same
 * fetchers one after another without task caching and records a count or an error for each source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.AddisonOneClickApi
{
    /// <summary>
    /// Aggregator for OneClick user-tasks. Fetches workflows, service agreements, tray documents,
    /// conversations and receipts for one account and maps them to the UserTask shape.
    /// </summary>
    public class OneClickTasksAggregator : IDisposable
    {
        /// <summary>Per-member-list cache; the org member list changes rarely.</summary>
        internal const int MEMBER_CACHE_TTL_SECONDS = 600; // 10 minutes
        /// <summary>Per-member aggregated tasks; called from list pages.</summary>
        internal const int TASK_CACHE_TTL_SECONDS = 60;

        /// <summary>
        /// Keyed by bearer org id only. The value pairs an absolute UTC expiry with the
        /// lowercased-email-to-member-id map. Entries are replaced as a whole and never edited in
        /// place.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, System.Tuple<DateTime, Dictionary<string, Guid>>> _memberCache
            = new ConcurrentDictionary<Guid, System.Tuple<DateTime, Dictionary<string, Guid>>>();
        /// <summary>
        /// The key has the form bearerOrgId|SdnProjectId|SdnOrgId|email, so configurations that
        /// share a bearer org but differ in SDN ids get separate entries. The value pairs a UTC
        /// expiry with a copy of the merged task list.
        /// </summary>
        private static readonly ConcurrentDictionary<string, System.Tuple<DateTime, List<Dictionary<string, object>>>> _taskCache
            = new ConcurrentDictionary<string, System.Tuple<DateTime, List<Dictionary<string, object>>>>();

        /// <summary>
        /// Supplies the SDN project and org ids used in the SDN query URLs and in the task cache
        /// key.
        /// </summary>
        private readonly OneClickConfig _config;
        /// <summary>
        /// All HTTP requests go through this instance, and its PortalBaseUrl feeds the deep links
        /// built in BuildSourceUrl.
        /// </summary>
        private readonly OneClickHttpApi _http;
        /// <summary>Bearer org-id taken from the configuration; used in all /api endpoints.</summary>
        private readonly Guid _bearerOrgId;

        /// <summary>
        /// Reuse an existing, already-authenticated <see cref="OneClickPortalSession"/>.
        /// Callers that already hold a session hand it in rather than logging in a second time.
        /// </summary>
        public OneClickTasksAggregator(OneClickConfig config, OneClickPortalSession session)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));
            _config = config;
            // The session is only null-checked and passed to OneClickHttpApi. No field keeps it,
            // which is why Dispose has nothing to release.
            if (session == null) throw new ArgumentNullException(nameof(session));
            _bearerOrgId = config.BearerOrgId;
            _http = new OneClickHttpApi(config, session);
        }

        /// <summary>
        /// Test hook: inject an <see cref="OneClickHttpApi"/> instance directly, avoiding
        /// the portal login that <see cref="OneClickPortalSession"/> would force.
        /// </summary>
        internal OneClickTasksAggregator(OneClickConfig config, OneClickHttpApi http)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));
            _config = config;
            _bearerOrgId = config.BearerOrgId;
            // Field setup matches the public constructor, except that the HTTP layer is used
            // exactly as given.
            if (http == null) throw new ArgumentNullException(nameof(http));
            _http = http;
        }

        /// <summary>
        /// Drop per-org and per-email caches. Safe to call at any time — entries re-fetch on next call.
        /// </summary>
        public static void ClearCaches()
        {
            // Both dictionaries are static, so clearing affects every instance, and the next call
            // for any user refetches members and tasks.
            _memberCache.Clear();
            _taskCache.Clear();
        }

        /// <summary>
        /// Resolves email → member-id (org members cache), then runs five parallel API calls
        /// (workflows, service agreements, tray, conversations, receipts) and maps each to the
        /// UserTask shape. Sources that fail contribute no tasks.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetUserTasksAsync(string email, CancellationToken ct = default(CancellationToken))
        {
            // Blank or whitespace-only input returns a fresh empty list without touching HTTP or
            // either cache.
            if (string.IsNullOrWhiteSpace(email)) return new List<Dictionary<string, object>>();
            // Emails that differ only in case or surrounding spaces share one cache entry and hit
            // the same member-map key, because the map is built with the same trim-and-lowercase
            // rule.
            var key = email.Trim().ToLowerInvariant();
            var cacheKey = _bearerOrgId + "|" + _config.SdnProjectId + "|" + _config.SdnOrgId + "|" + key;

            System.Tuple<DateTime, List<Dictionary<string, object>>> cached;
            // The expiry is an absolute UTC time compared strictly: an entry written at time T is
            // served until T+60 s and refetched after that. Expired entries are not removed, only
            // overwritten by the next merge.
            if (_taskCache.TryGetValue(cacheKey, out cached) && cached.Item1 > DateTime.UtcNow)
            {
                // Returning a new list lets callers add or remove items without altering the
                // cached list, but the task dictionaries inside are the same objects the cache
                // holds.
                return new List<Dictionary<string, object>>(cached.Item2);
            }

            // Member lookup is best-effort: an unmatched email still runs the workflow /
            // tray / service-agreement sources, it just contributes nothing to the
            // per-member conversations / receipts sources.
            Dictionary<string, Guid> memberMap = await GetMemberMapAsync(ct).ConfigureAwait(false);
            // TryGetValue leaves memberId as Guid.Empty when the email is absent, and Guid.Empty
            // is the value that disables the per-member sources below.
            Guid memberId;
            memberMap.TryGetValue(key, out memberId);
            // GetMemberMapAsync does not consult the token on a cache hit, so this check stops a
            // cancelled call before any source request starts.
            ct.ThrowIfCancellationRequested();

            // Each fetcher begins running as soon as SafeFetchAsync invokes it, so the requests
            // overlap instead of running in sequence. The lambdas capture ct and memberId.
            Task<List<Dictionary<string, object>>> workflowsTask = SafeFetchAsync(() => GetWorkflowsAsTasksAsync(ct));
            Task<List<Dictionary<string, object>>> serviceAgreementsTask = SafeFetchAsync(() => GetServiceAgreementsAsTasksAsync(ct));
            Task<List<Dictionary<string, object>>> documentsTask = SafeFetchAsync(() => GetTrayDocumentsAsTasksAsync(ct));
            // Without a member id, these two sources become already-completed empty tasks, which
            // keeps the array handed to WhenAll at five entries.
            Task<List<Dictionary<string, object>>> conversationsTask = memberId != Guid.Empty
                ? SafeFetchAsync(() => GetConversationsAsTasksAsync(memberId, ct))
                : Task.FromResult(new List<Dictionary<string, object>>());
            Task<List<Dictionary<string, object>>> receiptsTask = memberId != Guid.Empty
                ? SafeFetchAsync(() => GetReceiptsAsTasksAsync(memberId, ct))
                : Task.FromResult(new List<Dictionary<string, object>>());

            // SafeFetchAsync turns ordinary failures into empty lists, so WhenAll faults only on
            // cancellation or a portal-login exception. In that case nothing is cached and the
            // exception reaches the caller.
            List<Dictionary<string, object>>[] results = await Task.WhenAll(new[]
            {
                workflowsTask, serviceAgreementsTask, documentsTask, conversationsTask, receiptsTask,
            }).ConfigureAwait(false);

            // Merge results from all five sources. An empty result is cached as well, so that a
            // quiet user doesn't trigger the HTTP calls on every render.
            var tasks = new List<Dictionary<string, object>>();
            // Results keep the order workflows, service agreements, documents, conversations,
            // receipts, and no de-duplication happens across sources.
            foreach (var r in results) tasks.AddRange(r);
            // The cache keeps its own copy, so edits to the returned list do not leak into later
            // hits. A partial result, where some sources failed and became empty lists, is cached
            // for the same 60 seconds as a complete one.
            _taskCache[cacheKey] = new System.Tuple<DateTime, List<Dictionary<string, object>>>(
                DateTime.UtcNow.AddSeconds(TASK_CACHE_TTL_SECONDS),
                new List<Dictionary<string, object>>(tasks));
            return tasks;
        }

        /// <summary>
        /// Run an individual aggregator-call but turn any failure into an empty list, so that a
        /// failure on one source does not wipe the whole aggregated result. Cancellation and
        /// portal-login failures are still propagated.
        /// </summary>
        private static async Task<List<Dictionary<string, object>>> SafeFetchAsync(Func<Task<List<Dictionary<string, object>>>> fetch)
        {
            // The catch clauses are tried top to bottom: cancellation and the login exception are
            // rethrown before the catch-all swallows anything else. An exception thrown
            // synchronously by fetch() is caught as well, because the call sits inside the try.
            try
            {
                return await fetch().ConfigureAwait(false);
            }
            catch (OperationCanceledException) { throw; }
            catch (OneClickPortalLoginException) { throw; }
            catch (Exception) { return new List<Dictionary<string, object>>(); }
        }

        /// <summary>
        /// Diagnostics helper that reports per-source counts, HTTP statuses and exception
        /// messages alongside the task list. Unlike <see cref="GetUserTasksAsync"/> the
        /// task result is not cached; the sources are always called live.
        /// </summary>
        public async Task<Dictionary<string, object>> GetUserTasksDiagnosticsAsync(string email, CancellationToken ct = default(CancellationToken))
        {
            var result = new Dictionary<string, object>();
            // On a blank email the result holds only the error key, and no source or member
            // request is made.
            if (string.IsNullOrWhiteSpace(email))
            {
                result["error"] = "missing_email";
                return result;
            }
            var key = email.Trim().ToLowerInvariant();
            // The email is echoed exactly as given, while matching uses the trimmed lowercase key
            // listed under identifiersTried.
            result["email"] = email;
            result["bearerOrgId"] = _bearerOrgId.ToString();
            result["identifiersTried"] = new string[] { key };

            Dictionary<string, Guid> memberMap;
            try
            {
                // This still uses the shared member cache, so a diagnostic run can report a map up
                // to ten minutes old. Only the task list bypasses caching here.
                memberMap = await GetMemberMapAsync(ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Keep the diagnostic resilient against any unexpected throw.
                result["memberMap"] = new Dictionary<string, object> { { "error", ShortError(ex) } };
                // An empty map makes the lookup below miss, which routes conversations and
                // receipts into the skipped branch.
                memberMap = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            }
            Guid memberId;
            memberMap.TryGetValue(key, out memberId);
            // memberCount is the number of distinct usable emails in the map, not the raw member
            // count. Members without an email or with an unparseable id are dropped when the map
            // is built.
            result["memberMatch"] = new Dictionary<string, object>
            {
                { "matched", memberId != Guid.Empty },
                { "memberId", memberId == Guid.Empty ? null : memberId.ToString() },
                { "memberCount", memberMap.Count },
            };

            var perSource = new Dictionary<string, object>();
            var allTasks = new List<Dictionary<string, object>>();

            // Sources run one at a time here, so the lambdas can append to allTasks without
            // locking. The fetchers are called directly rather than through SafeFetchAsync, so
            // their exceptions reach RunSourceAsync and are recorded.
            await RunSourceAsync(perSource, "workflows", async c => {
                var t = await GetWorkflowsAsTasksAsync(c).ConfigureAwait(false);
                allTasks.AddRange(t);
                return t.Count;
            }, ct).ConfigureAwait(false);
            await RunSourceAsync(perSource, "serviceAgreements", async c => {
                var t = await GetServiceAgreementsAsTasksAsync(c).ConfigureAwait(false);
                allTasks.AddRange(t);
                return t.Count;
            }, ct).ConfigureAwait(false);
            await RunSourceAsync(perSource, "documents", async c => {
                var t = await GetTrayDocumentsAsTasksAsync(c).ConfigureAwait(false);
                allTasks.AddRange(t);
                return t.Count;
            }, ct).ConfigureAwait(false);
            // When the method returns normally, perSourceStats holds all five source names,
            // because the per-member sources are marked skipped rather than left out.
            if (memberId != Guid.Empty)
            {
                await RunSourceAsync(perSource, "conversations", async c => {
                    var t = await GetConversationsAsTasksAsync(memberId, c).ConfigureAwait(false);
                    allTasks.AddRange(t);
                    return t.Count;
                }, ct).ConfigureAwait(false);
                await RunSourceAsync(perSource, "receipts", async c => {
                    var t = await GetReceiptsAsTasksAsync(memberId, c).ConfigureAwait(false);
                    allTasks.AddRange(t);
                    return t.Count;
                }, ct).ConfigureAwait(false);
            }
            else
            {
                perSource["conversations"] = new Dictionary<string, object> { { "skipped", "no_member_id" } };
                perSource["receipts"] = new Dictionary<string, object> { { "skipped", "no_member_id" } };
            }

            result["perSourceStats"] = perSource;
            // totalMatched counts only tasks from sources that succeeded. A failing source never
            // reaches the AddRange inside its lambda.
            result["totalMatched"] = allTasks.Count;
            result["tasks"] = allTasks;
            return result;
        }

        /// <summary>
        /// Diagnostic-only member listing. Returns the raw <c>Id</c>, <c>Email</c>,
        /// <c>Name1</c>, <c>Name2</c>, <c>LoginName</c>, <c>Type</c> fields of every member in
        /// the bearer org.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetMembersAsync(CancellationToken ct = default(CancellationToken))
        {
            // Uses the same primary-then-SDN fallback as the member map but bypasses the member
            // cache, so each call goes to the network.
            var arr = await FetchMembersArrayAsync(ct).ConfigureAwait(false);
            var list = new List<Dictionary<string, object>>(arr.Count);
            foreach (var item in arr)
            {
                var m = item as JObject;
                // Entries that are not JSON objects are skipped, so the list can be shorter than
                // the raw array.
                if (m == null) continue;
                list.Add(new Dictionary<string, object>
                {
                    { "id", (string)m["Id"] },
                    { "email", (string)m["Email"] },
                    { "name1", (string)m["Name1"] },
                    { "name2", (string)m["Name2"] },
                    { "loginName", (string)m["LoginName"] },
                    { "type", (string)m["Type"] },
                });
            }
            return list;
        }

        /// <summary>The bearer-org-id this aggregator talks to.</summary>
        public Guid BearerOrgId { get { return _bearerOrgId; } }

        /// <summary>
        /// Fetch the org-member array. Primary is the REST orgs endpoint; if that call fails we
        /// retry against the sdn.intl.domain.cpm employee domain-query endpoint.
        /// </summary>
        private async Task<List<JToken>> FetchMembersArrayAsync(CancellationToken ct)
        {
            // 1) Primary: REST org-member endpoint.
            try
            {
                // Any failure of this request other than cancellation or a portal-login exception
                // leads to the SDN fallback, whether it is a 404/405 or another exception.
                var url = "api/network/organizations/" + _bearerOrgId + "/members";
                var json = await _http.GetJsonAsync(url, ct).ConfigureAwait(false);
                // A reply that is neither an array nor a recognised envelope yields an empty list
                // here. That counts as success and does not trigger the fallback.
                return AsArray(json);
            }
            catch (OperationCanceledException) { throw; }
            catch (OneClickPortalLoginException) { throw; }
            catch (OneClickHttpException ex) when (ex.StatusCode == 404 || ex.StatusCode == 405)
            {
                // fall through to SDN employee endpoint
            }
            catch (Exception) { /* fall through */ }

            // 2) Fallback: sdn.intl.domain.cpm employee catalogue.
            try
            {
                var sdnUrl = "domainsvc/query/sdn.intl.domain.cpm/PracticeManagementDomain/EmployeeBE/"
                             + _config.SdnProjectId + "?orga=" + _config.SdnOrgId;
                // The SDN query is a POST with an empty JSON object as body, and its ids come from
                // configuration rather than the bearer org id.
                var json = await _http.PostSdnJsonAsync(sdnUrl, new { }, ct).ConfigureAwait(false);
                // Normalise the SDN shape (lowercase id/email/lastName/firstName/loginName/type)
                // into the org-members shape (Id/Email/Name1/Name2/LoginName/Type) the map
                // builder downstream expects.
                var sdnArr = AsArray(json);
                // Each SDN record is rebuilt as a new JObject with PascalCase keys. For each key,
                // the first listed source property present on the record wins. For example, a
                // record with only mail and familyName gets Email from mail and Name2 from
                // familyName.
                var normalized = new List<JToken>(sdnArr.Count);
                foreach (var item in sdnArr)
                {
                    var e = item as JObject;
                    if (e == null) continue;
                    var mapped = new JObject
                    {
                        ["Id"] = e["id"] ?? e["Id"],
                        ["Email"] = e["email"] ?? e["Email"] ?? e["mail"],
                        ["LoginName"] = e["loginName"] ?? e["LoginName"] ?? e["userName"],
                        ["Name1"] = e["firstName"] ?? e["Name1"] ?? e["givenName"],
                        ["Name2"] = e["lastName"] ?? e["Name2"] ?? e["familyName"],
                        ["Type"] = e["type"] ?? e["Type"],
                    };
                    normalized.Add(mapped);
                }
                // If the SDN request also fails with anything other than cancellation or a login
                // exception, an empty list is returned. GetMemberMapAsync then caches that empty
                // map for the full member TTL.
                return normalized;
            }
            catch (OperationCanceledException) { throw; }
            catch (OneClickPortalLoginException) { throw; }
            catch (Exception) { return new List<JToken>(); }
        }

        /// <summary>
        /// Builds the lowercased-email-to-member-id lookup and serves it from the static cache
        /// until it expires. The cached dictionary itself is returned, not a copy, so callers must
        /// only read it.
        /// </summary>
        private async Task<Dictionary<string, Guid>> GetMemberMapAsync(CancellationToken ct)
        {
            System.Tuple<DateTime, Dictionary<string, Guid>> entry;
            // Concurrent callers that all miss the cache each fetch the member list, and the last
            // write replaces the earlier ones.
            if (_memberCache.TryGetValue(_bearerOrgId, out entry) && entry.Item1 > DateTime.UtcNow)
            {
                return entry.Item2;
            }
            var arr = await FetchMembersArrayAsync(ct).ConfigureAwait(false);
            // Keys are lowercased before insertion, so the case-insensitive comparer only matters
            // for lookups with keys that are not lowercased.
            var map = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in arr)
            {
                var m = item as JObject;
                if (m == null) continue;
                string email = (string)m["Email"];
                string idStr = (string)m["Id"];
                // Members without an email, or whose Id does not parse as a Guid, are left out and
                // can never be matched.
                if (string.IsNullOrWhiteSpace(email)) continue;
                Guid id;
                if (!Guid.TryParse(idStr, out id)) continue;
                // When two members share an email after trimming and lowercasing, the one later in
                // the array wins.
                map[email.Trim().ToLowerInvariant()] = id;
            }
            _memberCache[_bearerOrgId] = new System.Tuple<DateTime, Dictionary<string, Guid>>(
                DateTime.UtcNow.AddSeconds(MEMBER_CACHE_TTL_SECONDS), map);
            return map;
        }

        // ---------------------------------------------------------------
        // Per-source fetchers. Each returns a UserTask list.
        // ---------------------------------------------------------------

        private async Task<List<Dictionary<string, object>>> GetConversationsAsTasksAsync(Guid memberId, CancellationToken ct)
        {
            // Only one page is requested (skip=0, take=200), and no further pages are fetched.
            var url = "api/content/organizations/" + _bearerOrgId
                + "/members/" + memberId
                + "/conversations?skip=0&take=200&UseMemberAssignments=0";
            // Unlike the tray and receipt fetchers, this one has no 404 handling. Any HTTP failure
            // propagates to SafeFetchAsync or RunSourceAsync.
            var json = await _http.GetJsonAsync(url, ct).ConfigureAwait(false);
            var arr = AsArray(json);
            var result = new List<Dictionary<string, object>>(arr.Count);
            foreach (var item in arr)
            {
                var c = item as JObject;
                if (c == null) continue;
                string convId = (string)c["ConversationId"];
                string title = NonEmptyOr((string)c["Title"], "OneClick-Konversation");
                string partner = (string)c["PartnerName"];
                string ts = (string)c["LastMessageTimeStamp"];

                // A missing ConversationId yields a random id that changes on every uncached
                // fetch, and BuildSourceUrl then gets null and links to the list view. createdAt
                // falls back to the current UTC time when the timestamp is absent or unparseable.
                result.Add(new Dictionary<string, object>
                {
                    { "id", "oneclick-conv-" + (convId ?? Guid.NewGuid().ToString()) },
                    { "title", title },
                    { "description", string.IsNullOrWhiteSpace(partner) ? title : partner },
                    { "dueDate", null },
                    { "priority", "normal" },
                    { "status", "open" },
                    { "createdAt", NormalizeIsoDate(ts) ?? DateTime.UtcNow.ToString("o") },
                    { "canComplete", false },
                    { "sourceUrl", BuildSourceUrl("conversations", convId) },
                    { "context", BuildContext("fragen", partner, null, null) },
                });
            }
            return result;
        }

        /// <summary>
        /// A 404 returns an empty list, so an account without a tray shows zero document tasks.
        /// Other HTTP errors still propagate to the wrapper that called this method.
        /// </summary>
        private async Task<List<Dictionary<string, object>>> GetTrayDocumentsAsTasksAsync(CancellationToken ct)
        {
            var url = "api/documenttransfer/content/organizations/" + _bearerOrgId + "/traydocuments";
            JToken json;
            try
            {
                json = await _http.GetJsonAsync(url, ct).ConfigureAwait(false);
            }
            catch (OneClickHttpException ex) when (ex.StatusCode == 404)
            {
                // No tray available — quietly contribute no tasks.
                return new List<Dictionary<string, object>>();
            }
            var arr = AsArray(json);
            var result = new List<Dictionary<string, object>>(arr.Count);
            foreach (var item in arr)
            {
                var d = item as JObject;
                if (d == null) continue;
                string id = (string)d["Id"];
                string fileName = NonEmptyOr((string)d["FileName"], "Dokument");
                string origin = (string)d["Origin"];

                // No date is read from tray items, so createdAt is always the fetch time. The
                // description uses Origin when present; for example, Origin "Scanner" gives
                // "Hochgeladen via Scanner".
                result.Add(new Dictionary<string, object>
                {
                    { "id", "oneclick-doc-" + (id ?? Guid.NewGuid().ToString()) },
                    { "title", fileName },
                    { "description", string.IsNullOrWhiteSpace(origin) ? "Hochgeladen via OneClick" : "Hochgeladen via " + origin },
                    { "dueDate", null },
                    { "priority", "normal" },
                    { "status", "open" },
                    { "createdAt", DateTime.UtcNow.ToString("o") },
                    { "canComplete", false },
                    { "sourceUrl", BuildSourceUrl("documents", id) },
                    { "context", BuildContext("dokumente", null, null, null) },
                });
            }
            return result;
        }

        /// <summary>
        /// A 404 yields no tasks, just as in the tray fetcher, and the Deleted=0 filter is sent as
        /// part of the query string.
        /// </summary>
        private async Task<List<Dictionary<string, object>>> GetReceiptsAsTasksAsync(Guid memberId, CancellationToken ct)
        {
            var url = "api/content/organizations/" + _bearerOrgId
                + "/members/" + memberId + "/receipts?Deleted=0";
            JToken json;
            try
            {
                json = await _http.GetJsonAsync(url, ct).ConfigureAwait(false);
            }
            catch (OneClickHttpException ex) when (ex.StatusCode == 404)
            {
                return new List<Dictionary<string, object>>();
            }
            var arr = AsArray(json);
            var result = new List<Dictionary<string, object>>(arr.Count);
            foreach (var item in arr)
            {
                var r = item as JObject;
                if (r == null) continue;
                string id = (string)r["Id"];
                string name = NonEmptyOr((string)r["Name"], "Beleg");
                // BeginUploadOn takes precedence, and CreatedOn is used only when it is absent or
                // null. An unparseable value falls back to the current time below.
                string created = (string)r["BeginUploadOn"] ?? (string)r["CreatedOn"];
                string origin = (string)r["OriginDescription"];

                // A present OriginDescription is appended in parentheses; for example, "App" gives
                // "OneClick-Beleg (App)".
                result.Add(new Dictionary<string, object>
                {
                    { "id", "oneclick-receipt-" + (id ?? Guid.NewGuid().ToString()) },
                    { "title", name },
                    { "description", string.IsNullOrWhiteSpace(origin) ? "OneClick-Beleg" : "OneClick-Beleg (" + origin + ")" },
                    { "dueDate", null },
                    { "priority", "normal" },
                    { "status", "open" },
                    { "createdAt", NormalizeIsoDate(created) ?? DateTime.UtcNow.ToString("o") },
                    { "canComplete", false },
                    { "sourceUrl", BuildSourceUrl("receipts", id) },
                    { "context", BuildContext("belege", null, null, null) },
                });
            }
            return result;
        }

        private async Task<List<Dictionary<string, object>>> GetWorkflowsAsTasksAsync(CancellationToken ct)
        {
            // Requests the de-DE culture variant. This source has no 404 handling, so errors
            // propagate as in the conversation fetcher.
            var url = "api/configuration/organizations/" + _bearerOrgId + "/culture/de-DE/workflows";
            var json = await _http.GetJsonAsync(url, ct).ConfigureAwait(false);
            var arr = AsArray(json);
            var result = new List<Dictionary<string, object>>(arr.Count);
            foreach (var item in arr)
            {
                var w = item as JObject;
                if (w == null) continue;
                string id = (string)w["Id"];
                string title = NonEmptyOr((string)w["Title"], "OneClick-Workflow");
                string type = (string)w["Type"];
                string created = (string)w["CreatedOn"];

                // The description joins title and type with a dash; for example, Title "Lohn" and
                // Type "Monat" give "Lohn — Monat". The title is also recorded as Workflow in the
                // context.
                result.Add(new Dictionary<string, object>
                {
                    { "id", "oneclick-wf-" + (id ?? Guid.NewGuid().ToString()) },
                    { "title", title },
                    { "description", string.IsNullOrWhiteSpace(type) ? title : title + " — " + type },
                    { "dueDate", null },
                    { "priority", "normal" },
                    { "status", "open" },
                    { "createdAt", NormalizeIsoDate(created) ?? DateTime.UtcNow.ToString("o") },
                    { "canComplete", false },
                    { "sourceUrl", BuildSourceUrl("workflows", id) },
                    { "context", BuildContext("workflows", null, null, title) },
                });
            }
            return result;
        }

        /// <summary>
        /// Service agreements are the OneClick "Bearbeitungsstati" / due-task source, read from the
        /// sdn.intl.domain.cpm ServiceAgreement domain-query endpoint.
        /// </summary>
        /// <remarks>
        /// HTTP 404 / 405 are treated as "this portal path isn't available on this account" and
        /// yield an empty list rather than propagating, so other sources are still shown.
        /// </remarks>
        private async Task<List<Dictionary<string, object>>> GetServiceAgreementsAsTasksAsync(CancellationToken ct)
        {
            var sdnUrl = "domainsvc/query/sdn.intl.domain.cpm/PracticeManagementDomain/ServiceAgreementBE/"
                         + _config.SdnProjectId + "?orga=" + _config.SdnOrgId;
            JToken json;
            try
            {
                json = await _http.PostSdnJsonAsync(sdnUrl, new { }, ct).ConfigureAwait(false);
            }
            catch (OneClickHttpException ex) when (ex.StatusCode == 404 || ex.StatusCode == 405)
            {
                return new List<Dictionary<string, object>>();
            }
            var arr = AsArray(json);
            var result = new List<Dictionary<string, object>>(arr.Count);
            foreach (var item in arr)
            {
                var sa = item as JObject;
                if (sa == null) continue;
                // Lookups try camelCase, then PascalCase, then an alternative name. The ??
                // operator skips only missing or null values, so an empty-string title stops the
                // chain and NonEmptyOr then substitutes the fallback text.
                string id = (string)sa["id"] ?? (string)sa["Id"];
                string title = NonEmptyOr((string)sa["title"] ?? (string)sa["Title"] ?? (string)sa["name"] ?? (string)sa["Name"], "OneClick-Bearbeitungsstatus");
                string description = (string)sa["description"] ?? (string)sa["Description"] ?? (string)sa["status"];
                // This is the only source that carries a due date. When it is absent or
                // unparseable, dueDate stays null rather than defaulting to now.
                string due = (string)sa["dueDate"] ?? (string)sa["DueDate"] ?? (string)sa["deadline"];
                string created = (string)sa["createdOn"] ?? (string)sa["CreatedOn"] ?? (string)sa["created"];
                string mandant = (string)sa["clientName"] ?? (string)sa["ClientName"] ?? (string)sa["customerName"];
                string mandantNr = (string)sa["clientNumber"] ?? (string)sa["ClientNumber"] ?? (string)sa["customerNumber"];

                // Service agreements link to the workflows portal view. Context gains Mandant and
                // MandantNr only when those values are non-blank.
                result.Add(new Dictionary<string, object>
                {
                    { "id", "oneclick-sa-" + (id ?? Guid.NewGuid().ToString()) },
                    { "title", title },
                    { "description", NonEmptyOr(description, title) },
                    { "dueDate", NormalizeIsoDate(due) },
                    { "priority", "normal" },
                    { "status", "open" },
                    { "createdAt", NormalizeIsoDate(created) ?? DateTime.UtcNow.ToString("o") },
                    { "canComplete", false },
                    { "sourceUrl", BuildSourceUrl("workflows", id) },
                    { "context", BuildContext("workflows", mandant, mandantNr, title) },
                });
            }
            return result;
        }

        // ---------------------------------------------------------------
        // Diagnostics shaping.
        // ---------------------------------------------------------------

        /// <summary>
        /// Run one source-fetch and record per-source outcome in the diagnostics dict.
        /// Catches per-source exceptions so a failing call doesn't kill the whole diagnostic.
        /// </summary>
        private static async Task RunSourceAsync(
            Dictionary<string, object> perSource, string name,
            Func<CancellationToken, Task<int>> body, CancellationToken ct)
        {
            // A fresh entry is made for each call and stored only after the body completes or
            // fails, so a cancelled source leaves no entry in perSource.
            var entry = new Dictionary<string, object>();
            try
            {
                // Checking before the body keeps a source from starting when cancellation was
                // requested between sequential sources.
                ct.ThrowIfCancellationRequested();
                var n = await body(ct).ConfigureAwait(false);
                entry["count"] = n;
            }
            catch (OperationCanceledException) { throw; }
            catch (OneClickHttpException ex)
            {
                // HTTP failures are reported as "http_" plus the status code, so a 405 becomes
                // "http_405". At most 200 characters of the response body are kept as detail.
                entry["count"] = 0;
                entry["error"] = "http_" + ex.StatusCode;
                entry["detail"] = Truncate(ex.ResponseBody, 200);
            }
            catch (Exception ex)
            {
                // Any other non-cancellation exception is recorded as a count of 0 with a
                // ShortError summary.
                entry["count"] = 0;
                entry["error"] = ShortError(ex);
            }
            // Entries are stored by name, so reusing a name overwrites the earlier entry.
            perSource[name] = entry;
        }

        /// <summary>Build a best-effort deep-link URL into the OneClick portal.</summary>
        private string BuildSourceUrl(string source, string id)
        {
            // A null or empty PortalBaseUrl falls back to the fixed base below. Trailing slashes
            // are trimmed so each join yields exactly one slash; for example, a base ending in "/"
            // with source documents and id "42" gives base + "/#/documents/42".
            var basePortalTrimmed = _http.PortalBaseUrl?.TrimEnd('/');
            if (string.IsNullOrEmpty(basePortalTrimmed))
                basePortalTrimmed = "https://portal.example";
            // A blank source or a name outside the switch yields the portal root with a trailing
            // slash. A null or empty id yields the list view without an id segment.
            if (string.IsNullOrWhiteSpace(source)) return basePortalTrimmed + "/";
            switch (source)
            {
                case "conversations":
                    return basePortalTrimmed + "/#/conversations" + (string.IsNullOrEmpty(id) ? "" : "/" + id);
                case "documents":
                    return basePortalTrimmed + "/#/documents" + (string.IsNullOrEmpty(id) ? "" : "/" + id);
                case "receipts":
                    return basePortalTrimmed + "/#/receipts" + (string.IsNullOrEmpty(id) ? "" : "/" + id);
                case "workflows":
                    return basePortalTrimmed + "/#/workflows" + (string.IsNullOrEmpty(id) ? "" : "/" + id);
                default:
                    return basePortalTrimmed + "/";
            }
        }

        /// <summary>Builder for the per-task <c>context</c> dictionary.</summary>
        private static Dictionary<string, object> BuildContext(string source, string mandant, string mandantNr, string workflow)
        {
            // _source is always set, while Mandant, MandantNr and Workflow appear only for
            // non-blank values, so consumers must treat those three as optional.
            var c = new Dictionary<string, object> { { "_source", source } };
            if (!string.IsNullOrWhiteSpace(mandant)) c["Mandant"] = mandant;
            if (!string.IsNullOrWhiteSpace(mandantNr)) c["MandantNr"] = mandantNr;
            if (!string.IsNullOrWhiteSpace(workflow)) c["Workflow"] = workflow;
            return c;
        }

        // ---------------------------------------------------------------
        // JSON helpers — OneClick wraps lists in different ways per endpoint.
        // ---------------------------------------------------------------

        /// <summary>
        /// Most endpoints return a bare JSON array, some return <c>{ "Items": [...] }</c>.
        /// Tolerate both, plus a couple of casing variants. Anything else returns an empty list.
        /// </summary>
        private static List<JToken> AsArray(JToken json)
        {
            if (json == null) return new List<JToken>();
            var arr = json as JArray;
            // ToList copies the token references into a new list that callers own.
            if (arr != null) return arr.ToList();
            var obj = json as JObject;
            if (obj != null)
            {
                // Keys are tried in this order, and the first one holding an array wins. A key
                // whose value is not an array is passed over; for example, {"Items": {}, "data":
                // [1]} returns the single element of data.
                foreach (var key in new[] { "Items", "items", "value", "Value", "Data", "data" })
                {
                    var inner = obj[key] as JArray;
                    if (inner != null) return inner.ToList();
                }
            }
            // Scalars, and objects carrying none of these keys, end up as an empty list, which
            // callers cannot tell apart from a genuinely empty reply.
            return new List<JToken>();
        }

        /// <summary>
        /// Null, empty and whitespace-only strings are treated alike, so a title of three spaces is
        /// replaced by the fallback.
        /// </summary>
        private static string NonEmptyOr(string s, string fallback) => string.IsNullOrWhiteSpace(s) ? fallback : s;

        /// <summary>Coerce a parseable date string to an ISO-8601 (UTC) string; null otherwise.</summary>
        private static string NormalizeIsoDate(string raw)
        {
            // Blank input returns null, which callers replace with the current time or, for
            // dueDate, keep as null.
            if (string.IsNullOrWhiteSpace(raw)) return null;
            DateTime dt;
            // AssumeUniversal reads a value without an offset as UTC, and AdjustToUniversal
            // converts a value that has one; for example, T10:00:00+02:00 becomes 08:00 UTC.
            if (DateTime.TryParse(raw, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out dt))
            {
                // The round-trip format on a UTC value ends in Z with seven fractional digits, for
                // example 08:00:00.0000000Z.
                return dt.ToString("o");
            }
            return null;
        }

        /// <summary>Truncate a string to <paramref name="maxLen"/> characters with an ellipsis. Returns empty for null/empty.</summary>
        private static string Truncate(string s, int maxLen)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            // The limit counts UTF-16 characters: a 250-character string with maxLen 200 comes
            // back as its first 200 characters plus the ellipsis, 201 in total.
            return s.Length <= maxLen ? s : s.Substring(0, maxLen) + "…";
        }

        /// <summary>Reduce an exception to the short summary string shown in diagnostic perSourceStats.</summary>
        private static string ShortError(Exception ex)
        {
            if (ex == null) return "unknown";
            // The output is the exception's type name, a colon and at most 200 characters of its
            // message, for example "TimeoutException: " followed by the message text.
            return ex.GetType().Name + ": " + Truncate(ex.Message ?? string.Empty, 200);
        }

        /// <summary>
        /// Intentionally a no-op. The aggregator does not own the <see cref="OneClickPortalSession"/>
        /// it was given and never logs out, because the session may be shared with other callers.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
