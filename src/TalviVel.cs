using System;
using System.Collections.Generic;
using System.IO;

namespace TalviVel
{
    /// <summary>
    /// Reads an INI file. Section and key names match whatever their case, values are trimmed,
    /// and lines starting with ';' are comments. A missing file, section or key gives the default.
    /// </summary>
    public class GetIniFile : IDisposable
    {
        private List<string> m_Lines;

        public GetIniFile(string path)
        {
            m_Lines = IniLines.Read(path);
        }

        public string GetStrValue(string section, string key, string defaultValue)
        {
            int index = IniLines.FindKey(m_Lines, section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            return IniLines.ValueOf(m_Lines[index]);
        }

        /// <summary>
        /// A value that is not a whole number throws FormatException.
        /// </summary>
        public int GetIntValue(string section, string key, int defaultValue)
        {
            int index = IniLines.FindKey(m_Lines, section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            return int.Parse(IniLines.ValueOf(m_Lines[index]));
        }

        public void Dispose()
        {
            m_Lines = null;
        }
    }

    /// <summary>
    /// Changes an INI file and keeps every other section, key and line of it. UpdateFile writes it,
    /// creating it when missing.
    /// </summary>
    public class SetInifile
    {
        private readonly string m_Path;
        private readonly List<string> m_Lines;

        public SetInifile(string path)
        {
            m_Path = path;
            m_Lines = IniLines.Read(path);
        }

        /// <summary>
        /// Replaces the key's value, or adds the key at the end of its section, and the section at
        /// the end of the file when it is missing.
        /// </summary>
        public void SetStrValue(string section, string key, string value)
        {
            string line = key + "=" + value;
            int index = IniLines.FindKey(m_Lines, section, key);
            if (index >= 0)
            {
                m_Lines[index] = line;
                return;
            }
            int sectionIndex = IniLines.FindSection(m_Lines, section);
            if (sectionIndex < 0)
            {
                m_Lines.Add("[" + section + "]");
                m_Lines.Add(line);
                return;
            }
            int insertAt = sectionIndex + 1;
            for (int i = sectionIndex + 1; i < m_Lines.Count && !IniLines.IsSection(m_Lines[i]); i++)
            {
                if (m_Lines[i].Trim() != "")
                {
                    insertAt = i + 1;
                }
            }
            m_Lines.Insert(insertAt, line);
        }

        public void UpdateFile()
        {
            File.WriteAllLines(m_Path, m_Lines.ToArray());
        }
    }

    internal static class IniLines
    {
        public static List<string> Read(string path)
        {
            if (!File.Exists(path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(path));
        }

        public static bool IsSection(string line)
        {
            string text = line.Trim();
            return text.StartsWith("[") && text.EndsWith("]");
        }

        public static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (IsSection(text) && String.Equals(text.Substring(1, text.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The index of the key's line in the section, or -1.
        /// </summary>
        public static int FindKey(List<string> lines, string section, string key)
        {
            int sectionIndex = FindSection(lines, section);
            if (sectionIndex < 0)
            {
                return -1;
            }
            for (int i = sectionIndex + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                string text = lines[i].Trim();
                int equals = text.IndexOf('=');
                if (text.StartsWith(";") || equals < 0)
                {
                    continue;
                }
                if (String.Equals(text.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public static string ValueOf(string line)
        {
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }
    }
}
