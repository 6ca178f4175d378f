/*
 * Reads and extends an INI-style text file, held as an in-memory array of its lines. The
 * constructor loads the lines once, and the reading methods scan only that array. The writing
 * methods change the file on disk and then reload the array, so later reads see the change.
 * CreateSectionValue calls CreateSection first, so a missing header is appended before the key
 * line is inserted under it.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;


namespace Ralvitix.LogikCS.Tools
{
    public class IniReader
    {
        private FileInfo _iniFile;
        private string[] _inhalt;

        public IniReader(string dateiName, bool read = true)
        {
            // With read set, a missing file and a file without lines both raise
            // FileNotFoundException. Otherwise a missing file is created empty.
            if (read)
            {
                if(!File.Exists(dateiName))
                    throw new FileNotFoundException($"Datei {dateiName} nicht gefunden.");

                _iniFile = new FileInfo(dateiName);
                _inhalt = File.ReadAllLines(_iniFile.FullName);

                if (_inhalt.Count() == 0)
                    throw new FileNotFoundException($"Datei {dateiName} ist leer.");
            }
            else
            {
                if (!File.Exists(dateiName))
                    File.Create(dateiName).Close();

                _iniFile = new FileInfo(dateiName);
                _inhalt = File.ReadAllLines(_iniFile.FullName);
            }
            
        }

        public List<string> GetSections()
        {
            var output = new List<string>();
            foreach (string item in _inhalt)
            {
                // Lines are not trimmed here, so an indented header is skipped. Every bracket is
                // stripped, and a repeated header is listed each time it occurs.
                if(item.StartsWith("[") && item.EndsWith("]"))
                    output.Add(item.Replace("[", string.Empty).Replace("]", string.Empty));                
            }

            return output;
        }

        public Dictionary<string, string> GetSection(string sectionName)
        {
            Dictionary<string, string> output = new Dictionary<string, string>();

            if (_inhalt == null || _inhalt.Count() == 0)
                return output;

            List<string> listedInhalt = _inhalt.ToList();

            foreach (string item in _inhalt)
            {
                if (item.Trim().Equals("[" + sectionName + "]", StringComparison.OrdinalIgnoreCase))
                {
                    listedInhalt.RemoveAt(0);
                    foreach (var subItem in listedInhalt)
                    {
                        // Entries end at the next header or the first empty line. Example: [A],
                        // x=1, y=a=b, blank yields x→1 and y→a=b, because the split stops at the
                        // first '='.
                        if (subItem.StartsWith("[") && subItem.EndsWith("]") || subItem == string.Empty)
                            return output;

                        var teile = subItem.Split(new[] { '=' }, 2);
                        if (teile.Length == 2)
                            output[teile[0]] = teile[1];
                        else
                            output[subItem] = string.Empty;                        
                    }
                }

                if(listedInhalt.Count > 0)
                    listedInhalt.RemoveAt(0);
            }

            return output;
        }

        public bool CreateSection(string sectionName)
        {
            var inhalt = GetSections();
            // This is an exact, case-sensitive match, unlike the trimmed, case-insensitive header
            // match in GetSection.
            if (inhalt.Contains(sectionName))
                return false;

            StreamWriter wr = File.AppendText(_iniFile.FullName);
            wr.WriteLine($"[{sectionName}]");
            wr.Close();

            _inhalt = File.ReadAllLines(_iniFile.FullName);

            return true;
        }

        public bool CreateSectionValue(string sectionName, KeyValuePair<string, string> value)
        {
            CreateSection(sectionName);

            List<string> listed = new List<string>();
            listed = _inhalt.ToList();
            int i = 0;
            foreach (string item in listed)
            {
                if (item.Trim() == $"[{sectionName}]")
                {
                    // The pair goes directly under the first exactly matching header, so later
                    // entries appear above earlier ones. Existing keys are not checked.
                    listed.Insert(i + 1, $"{value.Key}={value.Value}");
                    break;
                }

                i++;
            }

            File.WriteAllLines(_iniFile.FullName, listed.ToArray());
            _inhalt = File.ReadAllLines(_iniFile.FullName);
            return true;
        }
    }
}
