using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Playwright;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.AddisonOneClickApi
{
    /// <summary>
    /// Owns the OneClick portal login session and exposes the resulting Bearer token (JWT).
    /// A headless Chromium (Microsoft.Playwright) opens the portal, fills in the login
    /// form and captures the Bearer from the Authorization header of the first outbound
    /// request to one of the portal's API endpoints.
    ///
    /// The token is cached until shortly before its `exp` claim and reused without
    /// browser involvement. After a failed login further attempts are refused for a
    /// backoff window, so repeated calls don't extend the portal's rate lockout.
    /// </summary>
    public sealed class OneClickPortalSession : IDisposable
    {
        // Trigger re-login when the cached bearer has this little time left.
        private static readonly TimeSpan TokenSafetyBuffer = TimeSpan.FromMinutes(5);

        // Fallback Bearer lifetime, used when the JWT `exp` claim can't be read.
        private static readonly TimeSpan ExpectedTokenLifetime = TimeSpan.FromHours(10);

        // Upper bound for waiting on the Bearer (or a lockout banner) after submit.
        private static readonly TimeSpan BearerCaptureTimeout = TimeSpan.FromSeconds(30);

        // Self-backoff window: after a failed login attempt, refuse to drive
        // another login for this long. Each further failed attempt would
        // prolong the portal's lockout; the caller gets an immediate error instead.
        private static readonly TimeSpan FailureBackoffWindow = TimeSpan.FromMinutes(15);

        private readonly OneClickConfig _config;

        // Cached state — logins are serialised by _loginLock
        private string _bearer;
        private DateTime _bearerExpiresUtc = DateTime.MinValue;
        private DateTime _bearerObtainedUtc = DateTime.MinValue;
        // Failure backoff state. _lastFailureUtc not MinValue + within window →
        // the next GetCurrentBearerAsync call short-circuits with an immediate
        // OneClickPortalLoginException instead of driving another login attempt.
        private DateTime _lastFailureUtc = DateTime.MinValue;
        private string _lastFailureMessage;
        private string _lastFailureScreenshot;

        private readonly System.Threading.SemaphoreSlim _loginLock = new System.Threading.SemaphoreSlim(1, 1);

        // Pulls a lockout duration (seconds) from a page text. Catches German
        // ("in 5 Minuten", "in 10 Sekunden") and English ("in 5 minutes",
        // "in 10 seconds") phrasings. Returns 0 when no duration is mentioned.
        internal static int ParseLockoutSeconds(string txt)
        {
            if (string.IsNullOrEmpty(txt)) return 0;
            var m = Regex.Match(
                txt,
                @"in\s+(\d{1,6})\s*(Sekunden|Minuten|seconds|minutes)",
                RegexOptions.IgnoreCase);
            if (!m.Success) return 0;

            int n;
            if (!int.TryParse(m.Groups[1].Value, out n)) return 0;
            var unit = m.Groups[2].Value.ToLowerInvariant();
            return unit.StartsWith("minute") || unit.StartsWith("minuten") ? n * 60 : n;
        }

        public OneClickPortalSession(OneClickConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            CleanupOldScreenshots();
        }

        /// <summary>
        /// Returns the current Bearer JWT or performs a fresh Playwright-based
        /// login if the cache is empty or near expiry. Thread-safe: concurrent
        /// callers wait on a semaphore — only one performs the actual login;
        /// the rest reuse the result.
        /// </summary>
        public async Task<string> GetCurrentBearerAsync(CancellationToken ct)
        {
            // Fast path — valid bearer in the cache
            if (!string.IsNullOrEmpty(_bearer) &&
                DateTime.UtcNow + TokenSafetyBuffer < _bearerExpiresUtc)
            {
                return _bearer;
            }

            // Slow path — serialise concurrent logins
            await _loginLock.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                // Double-check after lock
                if (!string.IsNullOrEmpty(_bearer) &&
                    DateTime.UtcNow + TokenSafetyBuffer < _bearerExpiresUtc)
                {
                    return _bearer;
                }

                // Failure backoff — refuse to hammer the portal between
                // re-login attempts, so repeated calls fail fast with the
                // last error instead of prolonging the portal's lockout.
                if (_lastFailureUtc != DateTime.MinValue)
                {
                    var elapsed = DateTime.UtcNow - _lastFailureUtc;
                    if (elapsed < FailureBackoffWindow)
                    {
                        int remaining = (int)(FailureBackoffWindow - elapsed).TotalSeconds;
                        throw new OneClickPortalLoginException(
                            "OneClick-Portal-Login: Self-Backoff aktiv (noch " + remaining + " s). Letzter Fehler: " + (_lastFailureMessage ?? "unbekannt"),
                            _lastFailureScreenshot);
                    }
                }

                try
                {
                    using (var loginCts = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
                    {
                        string bearer = await PerformLoginAndCaptureBearerAsync(loginCts.Token)
                            .ConfigureAwait(false);
                        _bearer = bearer;
                        _bearerObtainedUtc = DateTime.UtcNow;
                        _bearerExpiresUtc = TryReadJwtExpiresUtc(bearer)
                            ?? (DateTime.UtcNow + ExpectedTokenLifetime);
                        // A successful capture clears any prior failure backoff.
                        _lastFailureUtc = DateTime.MinValue;
                        _lastFailureMessage = null;
                        _lastFailureScreenshot = null;
                        return bearer;
                    }
                }
                catch (OneClickPortalLoginException ex)
                {
                    // Register the failure for backoff.
                    _lastFailureUtc = DateTime.UtcNow;
                    _lastFailureMessage = ex.Message;
                    _lastFailureScreenshot = ex.ScreenshotPath;

                    // Adaptive self-backoff: when the error message carries the
                    // portal's lockout ("bitte N s warten"), stretch the backoff
                    // to 1.5× that duration if it exceeds FailureBackoffWindow.
                    var hintMatch = Regex.Match(
                        ex.Message ?? string.Empty,
                        @"bitte\s+(\d{1,6})\s*s\s+warten",
                        RegexOptions.IgnoreCase);
                    if (hintMatch.Success && int.TryParse(hintMatch.Groups[1].Value, out int hintSec))
                    {
                        TimeSpan adaptive = TimeSpan.FromSeconds(hintSec * 1.5);
                        if (adaptive > FailureBackoffWindow)
                        {
                            // Shift the window start so the backoff lasts
                            // `adaptive` from now.
                            _lastFailureUtc = DateTime.UtcNow - FailureBackoffWindow + adaptive;
                        }
                    }
                    throw;
                }
            }
            finally
            {
                _loginLock.Release();
            }
        }

        /// <summary>Diagnostic-only snapshot of the cached bearer lifecycle.</summary>
        public (bool HasValidBearer, DateTime ObtainedUtc, DateTime ExpiresUtc) GetCurrentBearerInfo()
        {
            return (
                !string.IsNullOrEmpty(_bearer) && DateTime.UtcNow < _bearerExpiresUtc,
                _bearerObtainedUtc,
                _bearerExpiresUtc
            );
        }

        /// <summary>Forces re-login on next GetCurrentBearerAsync: clears the cached bearer.</summary>
        public void InvalidateCache()
        {
            _bearer = null;
            _bearerExpiresUtc = DateTime.MinValue;
            _bearerObtainedUtc = DateTime.MinValue;
        }

        // ==================================================================================
        // Login flow: headless Chromium opens the portal, fills in the login form,
        // submits it and captures the Bearer from the first matching API request.
        // A lockout banner on the page aborts the attempt early.
        // ==================================================================================
        private async Task<string> PerformLoginAndCaptureBearerAsync(CancellationToken ct)
        {
            string capturedBearer = null;
            string screenshotPath = null;

            // ---- Playwright object lifetimes ----
            IPlaywright pw = null;
            IBrowser browser = null;
            IBrowserContext context = null;
            IPage page = null;

            try
            {
                pw = await Playwright.CreateAsync().ConfigureAwait(false);

                // Headless=true — kein sichtbares Browser-Fenster.
                browser = await pw.Chromium.LaunchAsync(new BrowserTypeLaunchOptions
                {
                    Headless = true,
                    ExecutablePath = string.IsNullOrEmpty(_config.BrowserPfad) ? null : _config.BrowserPfad
                }).ConfigureAwait(false);

                context = await browser.NewContextAsync(new BrowserNewContextOptions
                {
                    IgnoreHTTPSErrors = false,
                    // German locale for the login page.
                    Locale = "de-DE"
                }).ConfigureAwait(false);

                page = await context.NewPageAsync().ConfigureAwait(false);

                // ---- Bearer-Capture über Playwright-Request-Hook ----
                // The token is taken from the Authorization header of the first
                // request whose URL contains one of these API path fragments.
                var apiPathFragments = new[]
                {
                    // Primary API endpoint
                    _config.ApiUrl + "api/",
                    // Secondary API endpoint
                    _config.SdnUrl
                };

                var bearerSignal = new TaskCompletionSource<string>(
                    TaskCreationOptions.RunContinuationsAsynchronously);

                page.Request += (_, req) =>
                {
                    try
                    {
                        if (bearerSignal.Task.IsCompleted) return;

                        var hdrs = req.Headers;
                        if (hdrs == null) return;

                        var url = req.Url ?? string.Empty;
                        bool isApiCall = false;
                        foreach (var frag in apiPathFragments)
                        {
                            if (url.IndexOf(frag, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                isApiCall = true;
                                break;
                            }
                        }
                        if (!isApiCall) return;

                        string bearer;
                        if (hdrs.TryGetValue("authorization", out bearer)
                            && !string.IsNullOrEmpty(bearer)
                            && bearer.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                        {
                            string token = bearer.Substring("Bearer ".Length).Trim();
                            if (token.Length > 100 && token.Count(c => c == '.') >= 2)
                            {
                                bearerSignal.TrySetResult(token);
                            }
                        }
                    }
                    catch
                    {
                        // swallow — never break the page
                    }
                };

                // ---- Drive the portal-login UI ourselves ----
                // Navigate to the portal, fill username + password, submit and
                // wait for the page's own API requests that carry the Bearer.

                await page.GotoAsync(_config.PortalUrl, new PageGotoOptions
                {
                    WaitUntil = WaitUntilState.DOMContentLoaded,
                    Timeout = 30000
                }).ConfigureAwait(false);

                // Wait for the password input to show up — it marks that the
                // login form is on the page.
                try
                {
                    await page.WaitForSelectorAsync(
                        "input[type='password'], input[name='Password'], input[name='password']",
                        new PageWaitForSelectorOptions
                        {
                            State = WaitForSelectorState.Visible,
                            Timeout = 15000
                        }).ConfigureAwait(false);
                }
                catch (TimeoutException)
                {
                    // No password field — proceed anyway; the checks below
                    // decide whether the login can go on.
                }

                // Fill username — several selectors as fallbacks.
                await FillFirstMatchAsync(page, new[]
                {
                    "input[name='Username']",
                    "input[name='username']",
                    "input[name='UserName']",
                    "input[id*='Username']",
                    "input[id*='UserName']",
                    "input[type='text']:not([type='hidden'])"
                }, _config.PortalUsername, ct).ConfigureAwait(false);

                // Type the password (not Fill) so the form registers keystroke events
                await TypeFirstMatchAsync(page, new[]
                {
                    "input[name='Password']",
                    "input[name='password']",
                    "input[type='password']"
                }, _config.PortalPassword, ct).ConfigureAwait(false);

                // Let any pending input-validation XHRs settle before submitting.
                // networkidle can stall on long-poll requests, so swallow timeouts.
                try
                {
                    await page.WaitForLoadStateAsync(LoadState.NetworkIdle, new PageWaitForLoadStateOptions
                    {
                        Timeout = 3000
                    }).ConfigureAwait(false);
                }
                catch { /* requests still in flight — proceed; Submit is the real event */ }

                // Pre-submit guards:
                //   1. If the password field is empty, the form-fill failed.
                //      Submitting would only count as a failed attempt towards
                //      the portal's lockout — abort with diagnostic instead.
                //   2. If the page already shows a lockout banner, skip Submit —
                //      retrying would extend the lockout.
                bool passwordFilled = await IsPasswordFieldFilledAsync(page).ConfigureAwait(false);
                if (!passwordFilled)
                {
                    screenshotPath = await TryWriteScreenshotAsync(page).ConfigureAwait(false);
                    throw new OneClickPortalLoginException(
                        "OneClick-Portal-Login: Password-Feld konnte nicht befüllt werden — "
                        + "Submit übersprungen, um den Account vor Rate-Lockout zu schützen. "
                        + "Vermutlich Selector-Drift im Login-Form.",
                        screenshotPath);
                }

                int preLockoutSec = await DetectRateLockoutAsync(page).ConfigureAwait(false);
                if (preLockoutSec > 0)
                {
                    screenshotPath = await TryWriteScreenshotAsync(page).ConfigureAwait(false);
                    throw new OneClickPortalLoginException(
                        $"OneClick-Portal: Rate-Lockout pre-submit erkannt — bitte {preLockoutSec}s warten.",
                        screenshotPath);
                }

                // Submit form.
                // Try (a) submit-button click, (b) Enter-key press as backup.
                bool submitClicked = await ClickFirstMatchAsync(page, new[]
                {
                    "button[type='submit']",
                    "input[type='submit']",
                    "button.btn-primary",
                    "button:has-text('Anmelden')",
                    "button:has-text('Login')"
                }, ct).ConfigureAwait(false);

                if (!submitClicked)
                {
                    try { await page.Keyboard.PressAsync("Enter").ConfigureAwait(false); } catch { /* page reloaded */ }
                }

                // Wait for the page to send the Bearer, bounded by BearerCaptureTimeout.
                using (var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    timeoutCts.CancelAfter(BearerCaptureTimeout);
                    using (var reg = timeoutCts.Token.Register(() => bearerSignal.TrySetCanceled()))
                    {
                        // Race the bearer capture against a lockout-banner poll (every 1 s).
                        var lockoutPollTask = WaitForLockoutBannerAsync(page, timeoutCts.Token);
                        var bearerWaitTask = bearerSignal.Task;

                        var completed = await Task.WhenAny(bearerWaitTask, lockoutPollTask).ConfigureAwait(false);
                        if (completed == lockoutPollTask)
                        {
                            int lockoutSec = await lockoutPollTask.ConfigureAwait(false);
                            screenshotPath = await TryWriteScreenshotAsync(page).ConfigureAwait(false);
                            throw new OneClickPortalLoginException(
                                $"OneClick-Portal: Rate-Lockout nach Submit erkannt — bitte {lockoutSec} s warten. " +
                                "Self-Backoff schützt das Konto vor weiterer Eskalation.",
                                screenshotPath);
                        }

                        try
                        {
                            capturedBearer = await bearerWaitTask.ConfigureAwait(false);
                        }
                        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
                        {
                            screenshotPath = await TryWriteScreenshotAsync(page).ConfigureAwait(false);
                            throw new OneClickPortalLoginException(
                                "OneClick-Portal-Login: weder Bearer-Token noch Lockout-Banner nach "
                                + (int)BearerCaptureTimeout.TotalSeconds + " s. Vermutlich Netz-/Portal-Problem.",
                                screenshotPath);
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(capturedBearer))
                {
                    screenshotPath = await TryWriteScreenshotAsync(page).ConfigureAwait(false);
                    throw new OneClickPortalLoginException(
                        "OneClick-Portal-Login: Bearer-Capture lieferte leeren Token.",
                        screenshotPath);
                }
                return capturedBearer;
            }
            catch (OneClickPortalLoginException) { throw; }
            catch (Exception ex)
            {
                if (page != null)
                {
                    screenshotPath = await TryWriteScreenshotAsync(page).ConfigureAwait(false);
                }
                throw new OneClickPortalLoginException(
                    "OneClick-Portal-Login fehlgeschlagen: " + ex.Message,
                    screenshotPath,
                    ex);
            }
            finally
            {
                // ---- Cleanup Playwright ----
                try { if (page != null) await page.CloseAsync().ConfigureAwait(false); } catch { }
                try { if (context != null) await context.CloseAsync().ConfigureAwait(false); } catch { }
                try { if (browser != null) await browser.CloseAsync().ConfigureAwait(false); } catch { }
                try { pw?.Dispose(); } catch { }
            }
        }

        private static async Task FillFirstMatchAsync(IPage page, string[] selectors, string value, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(value)) return;
            foreach (var sel in selectors)
            {
                ct.ThrowIfCancellationRequested();
                try
                {
                    var locator = page.Locator(sel).First;
                    if (await locator.CountAsync().ConfigureAwait(false) == 0) continue;
                    await locator.FillAsync(value, new LocatorFillOptions { Timeout = 1500 }).ConfigureAwait(false);
                    break;
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Typing-based fill — clicks the field, then uses
        /// Locator.PressSequentiallyAsync (30 ms per key) instead of FillAsync,
        /// so the login form receives per-keystroke events.
        /// </summary>
        private static async Task TypeFirstMatchAsync(IPage page, string[] selectors, string value, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(value)) return;
            foreach (var sel in selectors)
            {
                ct.ThrowIfCancellationRequested();
                try
                {
                    var locator = page.Locator(sel).First;
                    if (await locator.CountAsync().ConfigureAwait(false) == 0) continue;
                    await locator.ClickAsync(new LocatorClickOptions { Timeout = 1500 }).ConfigureAwait(false);
                    await locator.PressSequentiallyAsync(value, new LocatorPressSequentiallyOptions { Delay = 30, Timeout = 5000 }).ConfigureAwait(false);
                    break;
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Pollt die Seite jede Sekunde nach einem Rate-Lockout-Banner und liefert
        /// die darin genannte Sekunden-Anzahl zurück, sobald sie gefunden wird —
        /// anstatt bis zum Timeout auf einen Bearer zu warten, der eh nie kommt.
        /// </summary>
        private static async Task<int> WaitForLockoutBannerAsync(IPage page, CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    int sec = await DetectRateLockoutAsync(page).ConfigureAwait(false);
                    if (sec > 0) return sec;
                }
                catch { /* DOM eval may transiently fail mid-navigation */ }
                try
                {
                    await Task.Delay(1000, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) { break; }
            }
            // timed out without ever seeing the banner — caller falls through
            // to the bearer-capture timeout.
            await Task.Delay(Timeout.Infinite, ct).ConfigureAwait(false);
            return 0;
        }

        /// <summary>
        /// Liest den sichtbaren Text der Seite (inkl. Shadow-DOM) und liefert die
        /// im Lockout-Banner genannte Wartezeit in Sekunden, sonst 0.
        /// </summary>
        private static async Task<int> DetectRateLockoutAsync(IPage page)
        {
            try
            {
                // innerText sieht bei Shadow-DOM-Content nur den Host-Element-Tag,
                // nicht die Shadow-Inhalte. Daher wird der DOM inkl. Shadow-Roots
                // explizit durchlaufen.
                var allText = await page.EvaluateAsync<string>(@"
                (() => {
                  function gather(node, out) {
                    if (!node) return;
                    if (node.shadowRoot) gather(node.shadowRoot, out);
                    if (node.childNodes) for (const c of node.childNodes) {
                      if (c.nodeType === 3) {
                        const t = (c.textContent || '').trim();
                        if (t) out.push(t);
                      } else if (c.nodeType === 1) {
                        gather(c, out);
                      }
                    }
                  }
                  const out = [];
                  gather(document, out);
                  return out.join(' \n ');
                })()").ConfigureAwait(false);
                return ParseLockoutSeconds(allText);
            }
            catch
            {
                try
                {
                    string bodyText = await page.InnerTextAsync("body", new PageInnerTextOptions
                    {
                        Timeout = 5000
                    }).ConfigureAwait(false);
                    return ParseLockoutSeconds(bodyText);
                }
                catch { return 0; }
            }
        }

        /// <summary>
        /// Prüft, ob das Password-Feld einen Wert enthält. Ein Submit mit leerem
        /// Passwort würde als Fehlversuch zählen und den Rate-Lockout des Portals
        /// auslösen bzw. verlängern.
        /// </summary>
        private static async Task<bool> IsPasswordFieldFilledAsync(IPage page)
        {
            foreach (var sel in new[] { "input[name='Password']", "input[name='password']", "input[type='password']" })
            {
                try
                {
                    var locator = page.Locator(sel).First;
                    if (await locator.CountAsync().ConfigureAwait(false) == 0) continue;
                    var value = await locator.InputValueAsync(new LocatorInputValueOptions { Timeout = 1500 }).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(value))
                    {
                        return true;
                    }
                }
                catch { /* try next selector */ }
            }
            return false;
        }

        private static async Task<bool> ClickFirstMatchAsync(IPage page, string[] selectors, CancellationToken ct)
        {
            foreach (var sel in selectors)
            {
                ct.ThrowIfCancellationRequested();
                try
                {
                    var locator = page.Locator(sel).First;
                    if (await locator.CountAsync().ConfigureAwait(false) == 0) continue;
                    await locator.ClickAsync(new LocatorClickOptions { Timeout = 1500 }).ConfigureAwait(false);
                    return true;
                }
                catch
                {
                    continue;
                }
            }
            return false;
        }

        // ==================================================================================
        // Helpers
        // ==================================================================================

        /// <summary>Decodes the JWT payload and reads the `exp` claim. Returns null on any parse failure.</summary>
        private static DateTime? TryReadJwtExpiresUtc(string jwt)
        {
            if (string.IsNullOrEmpty(jwt)) return null;
            try
            {
                string[] parts = jwt.Split('.');
                if (parts.Length < 2) return null;
                string base64 = parts[1].Replace('-', '+').Replace('_', '/');
                switch (base64.Length % 4)
                {
                    case 2: base64 += "=="; break;
                    case 3: base64 += "="; break;
                    case 1: return null;
                }
                byte[] bytes = Convert.FromBase64String(base64);
                string json = Encoding.UTF8.GetString(bytes);
                var payload = JObject.Parse(json);
                var expToken = payload["exp"];
                if (expToken == null) return null;
                long exp;
                if (expToken.Type == JTokenType.Integer)
                {
                    exp = (long)expToken;
                }
                else if (expToken.Type == JTokenType.Float)
                {
                    exp = (long)(double)expToken;
                }
                else if (!long.TryParse((string)expToken, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out exp))
                {
                    return null;
                }
                return DateTimeOffset.FromUnixTimeSeconds(exp).UtcDateTime;
            }
            catch { return null; }
        }

        private static async Task<string> TryWriteScreenshotAsync(IPage page)
        {
            try
            {
                string tempDir = Path.GetTempPath();
                string ts = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff");
                int pid = Process.GetCurrentProcess().Id;
                string uniquePath = Path.Combine(tempDir, "last-login-failure-" + ts + "-" + pid + ".png");
                await page.ScreenshotAsync(new PageScreenshotOptions
                {
                    Path = uniquePath,
                    FullPage = true
                }).ConfigureAwait(false);
                // Stable alias to the latest failure (best-effort; ignore IO/share errors).
                try
                {
                    string aliasPath = Path.Combine(tempDir, "last-login-failure.png");
                    File.Copy(uniquePath, aliasPath, overwrite: true);
                }
                catch { }
                return uniquePath;
            }
            catch { return null; }
        }

        /// <summary>Deletes login-failure screenshots in %TEMP% older than the given age (default 24 h).</summary>
        public static void CleanupOldScreenshots(TimeSpan? olderThan = null)
        {
            try
            {
                DateTime cutoff = DateTime.UtcNow - (olderThan ?? TimeSpan.FromHours(24));
                string tempDir = Path.GetTempPath();
                if (!Directory.Exists(tempDir)) return;
                foreach (var path in Directory.EnumerateFiles(tempDir, "last-login-failure-*.png"))
                {
                    try
                    {
                        var fi = new FileInfo(path);
                        if (fi.LastWriteTimeUtc < cutoff)
                        {
                            fi.Delete();
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        public void Dispose()
        {
            _loginLock.Dispose();
        }
    }
}
