// Stand-in for the host's ManagedConfigEngine library: the host's configuration, read here from an
// ini-style settings file (SETUP_CONFIG, else config.ini beside this assembly). Unset values are null.
using System;
using System.Collections.Generic;
using System.IO;

namespace ManagedConfigEngine
{
    public class ConfigEngine
    {
        private static readonly ConfigEngine s_instance = new ConfigEngine();
        private readonly object m_lock = new object();
        private string m_path;
        private DateTime m_stamp;
        private Dictionary<string, Dictionary<string, string>> m_sections = NewTable();

        public static ConfigEngine Instance
        {
            get { return s_instance; }
        }

        private static string SettingsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SETUP_CONFIG");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(typeof(ConfigEngine).Assembly.Location), "config.ini");
                }
                return path;
            }
        }

        public string GetValue(string section, string key)
        {
            if (section == null || key == null)
            {
                return null;
            }
            lock (m_lock)
            {
                Load();
                Dictionary<string, string> values;
                string value;
                if (m_sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
        }

        /// <summary>A key inside a block of a section: ini section "[section.block]".</summary>
        public string GetValue(string section, string block, string key)
        {
            return GetValue(section + "." + block, key);
        }

        private void Load()
        {
            string path = SettingsPath;
            DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (path == m_path && stamp == m_stamp)
            {
                return;
            }
            m_path = path;
            m_stamp = stamp;
            m_sections = NewTable();
            if (stamp == DateTime.MinValue)
            {
                return;
            }
            Dictionary<string, string> current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!m_sections.TryGetValue(name, out current))
                    {
                        current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        m_sections.Add(name, current);
                    }
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && current != null)
                {
                    current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        private static Dictionary<string, Dictionary<string, string>> NewTable()
        {
            return new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        }
    }

    public static class Helper
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
