// Stand-in server: the master data. It builds one SQLite file from each masterdata/*.sql
// (master.sql -> master.db, dictionary_ja_master.sql -> dictionary_ja_master.db, ...) and answers
// GET /static/{version}/{name} as SelmeVel.MasterData downloads it: the metadata file masterdata_a_{lang}
// (a SHA-1 of the rest, then varint-prefixed strings: version, language, count, count x (key, value),
// then count x (SHA-1, varint size)), and each database file named in it (GameServer.ServeStatic).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
    public class MasterDataFiles
    {
        private const string MetadataPrefix = "masterdata_a_";

        // file key ("master.db") -> bytes of the database file
        private readonly SortedDictionary<string, byte[]> files = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
        // file key -> the value the client appends to the key in its file name (content hash of the SQL)
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string Version { get; private set; }

        public MasterDataFiles(string sqlDirectory, string buildDirectory)
        {
            Directory.CreateDirectory(buildDirectory);
            var all = new StringBuilder();
            foreach (var sqlPath in Directory.GetFiles(sqlDirectory, "*.sql").OrderBy(p => p, StringComparer.Ordinal))
            {
                var script = File.ReadAllText(sqlPath);
                var key = Path.GetFileNameWithoutExtension(sqlPath) + ".db";
                var dbPath = Path.Combine(buildDirectory, key);
                File.Delete(dbPath);
                SqliteNative.Build(dbPath, script);
                files[key] = File.ReadAllBytes(dbPath);
                values[key] = Hex(Sha1(Encoding.UTF8.GetBytes(script))).Substring(0, 12);
                all.Append(key).Append(values[key]);
            }
            Version = "mv" + Hex(Sha1(Encoding.UTF8.GetBytes(all.ToString()))).Substring(0, 10);
        }

        // Finds masterdata/ in the directory given or above the program's own.
        public static string FindSqlDirectory(string given)
        {
            if (given != null)
            {
                return given;
            }
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "masterdata");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new DirectoryNotFoundException("masterdata/ not found; pass --masterdata DIR");
        }

        // The body for /static/{version}/{name}, or null when there is none.
        public byte[] Get(string version, string name)
        {
            if (version != Version)
            {
                return null;
            }
            if (name.StartsWith(MetadataPrefix, StringComparison.Ordinal))
            {
                return Metadata(name.Substring(MetadataPrefix.Length));
            }
            byte[] bytes;
            return files.TryGetValue(name, out bytes) ? bytes : null;
        }

        // The metadata of one language: the master tables and that language's dictionaries.
        private byte[] Metadata(string languageCode)
        {
            var keys = files.Keys.Where(k => !k.StartsWith("dictionary_", StringComparison.Ordinal)
                || k.StartsWith("dictionary_" + languageCode + "_", StringComparison.Ordinal)).ToList();
            var rest = new MemoryStream();
            WriteString(rest, Version);
            WriteString(rest, languageCode);
            WriteInt(rest, keys.Count);
            foreach (var key in keys)
            {
                WriteString(rest, key);
                WriteString(rest, values[key]);
            }
            foreach (var key in keys)
            {
                rest.Write(Sha1(files[key]), 0, 20);
                WriteInt(rest, files[key].Length);
            }
            var bytes = rest.ToArray();
            return Sha1(bytes).Concat(bytes).ToArray();
        }

        // The client's varint: one byte below 128; else 128 + (n - 128) % 128, then (n - 128) / 128 in 3 bytes.
        private static void WriteInt(Stream stream, int value)
        {
            if (value < 128)
            {
                stream.WriteByte((byte)value);
                return;
            }
            var rest = value - 128;
            stream.WriteByte((byte)(128 + (rest & 127)));
            rest >>= 7;
            stream.WriteByte((byte)(rest & 255));
            stream.WriteByte((byte)((rest >> 8) & 255));
            stream.WriteByte((byte)((rest >> 16) & 255));
        }

        private static void WriteString(Stream stream, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            WriteInt(stream, bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static byte[] Sha1(byte[] bytes)
        {
            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(bytes);
            }
        }

        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
