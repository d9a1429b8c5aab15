/*
 * Reads and writes single keys in an INI file. Each call loads every line, finds the key with Find
 * and, for a write, rewrites the whole file. A static lock shared by all instances runs one
 * operation at a time within the process. A missing file reads as empty and is created by the
 * first write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// INI 配置文件读写（托管实现，按 Windows INI 规则：节名与键名不区分大小写，值两端空白与引号去掉，写入时保留其余内容）
    /// </summary>
    public class IniFile
    {
        private static readonly object r_lock = new object();
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// 读取键值，不存在时返回 def
        /// </summary>
        public string Read(string section, string key, string def = "")
        {
            lock (r_lock)
            {
                var lines = ReadLines();
                int i = Find(lines, section, key, out _);
                if (i < 0)
                    return def;
                // The value is everything after the first '=', trimmed. For example, key = "a=b"
                // becomes "a=b", and then a=b once the quotes are removed.
                string value = lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
                // Quotes are removed only when the value has at least two characters and both ends
                // hold the same quote character. A lone quote stays.
                if (value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    value = value.Substring(1, value.Length - 2);
                return value;
            }
        }

        /// <summary>
        /// 写入键值，文件、节或键不存在时创建
        /// </summary>
        public void Write(string section, string key, string value)
        {
            lock (r_lock)
            {
                var lines = ReadLines();
                int i = Find(lines, section, key, out int end);
                string line = key + "=" + value;
                // An existing key's line is replaced whole, so its old spacing and key casing are
                // lost.
                if (i >= 0)
                    lines[i] = line;
                else if (end >= 0)
                    lines.Insert(end, line);
                else
                {
                    // If the section does not exist, its header and the key are appended at the
                    // end of the file.
                    lines.Add("[" + section + "]");
                    lines.Add(line);
                }
                File.WriteAllLines(path, lines);
            }
        }

        public bool KeyExists(string section, string key)
        {
            lock (r_lock)
            {
                return Find(ReadLines(), section, key, out _) >= 0;
            }
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        }

        /// <summary>
        /// 返回键所在行号（没有为 -1）；end 为该节最后一项之后的行号，节不存在时为 -1
        /// </summary>
        private static int Find(List<string> lines, string section, string key, out int end)
        {
            // end stays -1 until the requested section's header is found. That is how Write tells
            // a missing section from a missing key.
            end = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    // A header that comes after the matching section ends the search, so only the
                    // first section with that name is used.
                    if (end >= 0)
                        break;
                    inSection = string.Equals(text.Substring(1, text.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        end = i + 1;
                    continue;
                }
                // Lines outside the section, blank lines and ';' comments are skipped and do not
                // move end.
                if (!inSection || text.Length == 0 || text[0] == ';')
                    continue;
                // end moves past every other line in the section, including lines without '='.
                end = i + 1;
                int eq = text.IndexOf('=');
                // eq > 0 skips lines that start with '='. Keys are trimmed and compared without
                // regard to case.
                if (eq > 0 && string.Equals(text.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
