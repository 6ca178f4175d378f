/*
 * Connects a network share with the given credentials by running the net use command from the
 * constructor, keeping its output, its exit code and a password-masked command text; an exit code
 * of zero marks the connection as active. Dispose runs net use with /DELETE for the same path only
 * when a process was started and the connection succeeded, then drops the process so later Dispose
 * calls do nothing.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Ralvitix.LogikCS.Tools
{
    public class LinuxImpersonator: IDisposable
    {
        private string _domainName;
        private string _userName;
        private string _userPasswort;
        private string _freigabe;

        private Process _process;

        private bool _isLogon = false;

        public string ProcessOutput { get; set; } = string.Empty;

        public int ProcessExitCode { get; set; } = 0;

        public string InfoText { get; set; } = string.Empty;

        /// <summary>
        /// A null userName throws at Trim before any process starts; the connection attempt runs
        /// here, so IsLogin is settled once construction returns.
        /// </summary>
        public LinuxImpersonator(string domain, string userName, string userPasswort, string freigabe = "eCloud")
        {
            _domainName = domain;
            _userName = userName.Trim();
            _userPasswort = userPasswort;
            _freigabe = freigabe;
            InnerImpersonateValidUser();
        }

        public bool IsLogin
        {
            get
            {
                return _isLogon;
            }
        }

        /// <summary>
        /// Wraps a value in double quotes, escapes embedded quotes as \" and doubles trailing
        /// backslashes so the closing quote stays a quote: a\ becomes "a\\", and null becomes "".
        /// </summary>
        private static string Quote(string wert)
        {
            string s = (wert ?? string.Empty).Replace("\"", "\\\"");
            int nachgestellteBackslashes = s.Length - s.TrimEnd('\\').Length;
            s += new string('\\', nachgestellteBackslashes);
            return "\"" + s + "\"";
        }

        private void InnerImpersonateValidUser()
        {
            try
            {
                string freigabePfad = Quote(Path.Combine(_domainName, _freigabe));
                _process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "net",
                        Arguments = $"use {freigabePfad} {Quote(_userPasswort)} /USER:{Quote(_userName)}",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        Domain = _domainName
                    }
                };
                _process.Start();
                _process.WaitForExit();
                StreamReader sReader = _process.StandardOutput;
                ProcessOutput = sReader.ReadToEnd();
                ProcessExitCode= _process.ExitCode;
                // Repeats the command with *** in place of the password so the text can be shown
                // or logged.
                InfoText = $"ausgefuehrter Befehl:{_process.StartInfo.FileName} use {freigabePfad} *** /USER:{Quote(_userName)}";
                _isLogon = _process.ExitCode == 0;
            }
            catch (Exception)
            {
                // Any failure to start or read the process leaves the output, the exit code and
                // the info text at their previous values.
                _isLogon = false;
            }
        }

        public void Dispose()
        {
            if (_process != null && _isLogon == true)
            {
                Process p = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "net",
                        Arguments = $"use {Quote(Path.Combine(_domainName, _freigabe))} /DELETE",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    }
                };
                p.Start();
                p.WaitForExit();
                p.Dispose();
                _process.Dispose();
                _process = null;
            }
        }
    }
}
