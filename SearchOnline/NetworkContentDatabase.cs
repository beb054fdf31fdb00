using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

using Providers;

namespace SearchOnline
{
    /// <summary>
    /// The content database of a network installation: a SQLite file (schema in NetworkContent.sql)
    /// listing the folders, files, keywords and template categories below the content root.
    /// Each Begin... method opens its own read-only connection; ReadNext closes it after the last row.
    /// </summary>
    public class NetworkContentDatabase
    {
        public enum TemplateCategory { Type, Industry }

        /// <summary>
        /// Name of the database file in the content root.
        /// </summary>
        private const string kDatabaseFileName = "NetworkContent.db";

        private const string kFileQuery = "SELECT f.id, f.name, f.folder_id, f.asset_type_idx, f.subtype_idx FROM files f WHERE ({0})" +
            " AND ($folder IS NULL OR f.folder_id = $folder)" +
            " AND ($type IS NULL OR f.id IN (SELECT file_id FROM template_categories WHERE kind = 0 AND name = $type))" +
            " AND ($industry IS NULL OR f.id IN (SELECT file_id FROM template_categories WHERE kind = 1 AND name = $industry))" +
            " ORDER BY f.name";

        private string m_DatabaseLocation;
        private IList<AssetType> m_AssetTypes;
        private IList<AssetSubType> m_AssetSubTypes;

        static NetworkContentDatabase()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        /// <summary>
        /// The folder of the network installation.
        /// </summary>
        public string ContentRoot { get; set; }

        /// <summary>
        /// The database file; while unset (null) it is NetworkContent.db in the content root.
        /// </summary>
        public string DatabaseLocation
        {
            get { return m_DatabaseLocation ?? (ContentRoot == null ? null : Path.Combine(ContentRoot, kDatabaseFileName)); }
            set
            {
                m_DatabaseLocation = value;
                m_AssetTypes = null;
                m_AssetSubTypes = null;
            }
        }

        /// <summary>
        /// True when the database opens and holds the asset type tables.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                try
                {
                    return AssetTypes != null && AssetSubTypes != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The asset types the files' asset type index points into.
        /// </summary>
        public IList<AssetType> AssetTypes
        {
            get { return m_AssetTypes ?? (m_AssetTypes = ReadIndexTable<AssetType>("asset_types")); }
        }

        /// <summary>
        /// The subtypes the files' subtype index points into.
        /// </summary>
        public IList<AssetSubType> AssetSubTypes
        {
            get { return m_AssetSubTypes ?? (m_AssetSubTypes = ReadIndexTable<AssetSubType>("asset_subtypes")); }
        }

        /// <summary>
        /// Rows of one template category kind in every locale; read them with ReadNext(reader, lang, ...).
        /// </summary>
        public DbDataReader BeginTemplateCategorySearch(TemplateCategory category)
        {
            return Query("SELECT fo.path, f.name, t.name, t.locale FROM template_categories t JOIN files f ON f.id = t.file_id" +
                " JOIN folders fo ON fo.id = f.folder_id WHERE t.kind = $kind ORDER BY t.name, f.name", "$kind", (int)category);
        }

        /// <summary>
        /// Next category row in the language lang (locale compared ignoring case): the file's full path, the category name, the locale.
        /// </summary>
        public bool ReadNext(DbDataReader reader, string lang, out string path, out string category, out string locale)
        {
            while (Next(reader))
            {
                if (string.Compare(reader.GetString(3), lang, true) != 0)
                    continue;
                path = Path.Combine(FullPath(reader.GetString(0)), reader.GetString(1));
                category = reader.GetString(2);
                locale = reader.GetString(3);
                return true;
            }
            path = category = locale = null;
            return false;
        }

        /// <summary>
        /// Next file row of a file search; subTypeIdx is -1 when the file has no subtype.
        /// </summary>
        public bool ReadNext(DbDataReader reader, out int fileID, out string fileName, out int folderID, out int assetTypeIdx, out int subTypeIdx)
        {
            fileID = folderID = assetTypeIdx = subTypeIdx = -1;
            fileName = null;
            if (!Next(reader))
                return false;
            fileID = reader.GetInt32(0);
            fileName = reader.GetString(1);
            folderID = reader.GetInt32(2);
            assetTypeIdx = reader.GetInt32(3);
            subTypeIdx = reader.IsDBNull(4) ? -1 : reader.GetInt32(4);
            return true;
        }

        /// <summary>
        /// The folder a search is limited to: null (any folder) without a path or when searching recursively,
        /// where the caller keeps the rows below the path; -1 for a path the database does not hold.
        /// </summary>
        public int? GetSearchFolderID(string path, bool bRecursive)
        {
            if (path == null || bRecursive)
                return null;
            string relativePath = RelativePath(path);
            if (relativePath == null)
                return -1;
            using (DbDataReader reader = Query("SELECT id FROM folders WHERE path = $path", "$path", relativePath))
            {
                return reader.Read() ? reader.GetInt32(0) : -1;
            }
        }

        /// <summary>
        /// Files in the given template type and industry (null: any).
        /// </summary>
        public DbDataReader BeginTemplateSearch(string type, string industry)
        {
            return BeginFileSearch("1", null, type, industry, new List<object>());
        }

        /// <summary>
        /// Files in the folder (null: all files).
        /// </summary>
        public DbDataReader BeginBrowseByFolder(int? folderID)
        {
            return BeginFileSearch("1", folderID, null, null, new List<object>());
        }

        /// <summary>
        /// Files with a keyword matching the token (see BeginBooleanSearch).
        /// </summary>
        public DbDataReader SearchBySingleKeyword(string keyword, int? folderID)
        {
            return BeginBooleanSearch(new List<string> { keyword }, folderID, null, null);
        }

        /// <summary>
        /// Files whose keywords (any language; keyword and token compared as .NET lowers them, so case is ignored
        /// for every letter) satisfy the search tokens: terms, quoted phrases,
        /// AND, OR, NOT, parentheses; adjacent terms are ANDed and * matches any text. Optionally limited to a
        /// folder, a template type and a template industry.
        /// </summary>
        public DbDataReader BeginBooleanSearch(List<string> tokens, int? folderID, string type, string industry)
        {
            var sql = new StringBuilder();
            var args = new List<object>();
            string op = null;
            bool bNot = false, bOperand = false;
            int depth = 0;
            foreach (string token in tokens)
            {
                if (token == "AND" || token == "OR")
                {
                    op = token;
                    continue;
                }
                if (token == "NOT")
                {
                    bNot = true;
                    continue;
                }
                if (token == ")")
                {
                    if (depth > 0 && bOperand)
                    {
                        sql.Append(')');
                        depth--;
                    }
                    continue;
                }
                if (bOperand)
                    sql.Append(' ').Append(op ?? "AND").Append(' ');
                if (bNot)
                    sql.Append("NOT ");
                if (token == "(")
                {
                    sql.Append('(');
                    depth++;
                    bOperand = false;
                }
                else
                {
                    string name = "$k" + args.Count;
                    args.Add(name);
                    args.Add(token.Replace("\"", "").Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace('*', '%'));
                    sql.Append("f.id IN (SELECT file_id FROM keywords WHERE net_lower(keyword) LIKE net_lower(").Append(name).Append(") ESCAPE '\\')");
                    bOperand = true;
                }
                op = null;
                bNot = false;
            }
            // no term, or an open parenthesis with nothing after it, stands for true
            if (!bOperand)
                sql.Append('1');
            sql.Append(')', depth);
            return BeginFileSearch(sql.ToString(), folderID, type, industry, args);
        }

        /// <summary>
        /// Full path of a file and its visible flag (0 or 1).
        /// </summary>
        public string GetFullPath(string fileName, int folderID, out int isVisible)
        {
            using (DbDataReader reader = Query("SELECT fo.path, fi.visible FROM files fi JOIN folders fo ON fo.id = fi.folder_id" +
                " WHERE fi.folder_id = $folder AND fi.name = $name", "$folder", folderID, "$name", fileName))
            {
                reader.Read();
                isVisible = reader.GetInt32(1);
                return Path.Combine(FullPath(reader.GetString(0)), fileName);
            }
        }

        /// <summary>
        /// Adds the full paths of the folders below path (its children, or all descendants when recursive)
        /// whose name matches regex.
        /// </summary>
        public void FindSubFolders(string path, bool bRecursive, Regex regex, List<string> paths)
        {
            string relativePath = RelativePath(path);
            if (relativePath == null)
                return;
            using (DbDataReader reader = Query("WITH RECURSIVE sub(id, path, depth) AS (SELECT id, path, 0 FROM folders WHERE path = $path" +
                " UNION ALL SELECT f.id, f.path, sub.depth + 1 FROM folders f JOIN sub ON f.parent_id = sub.id WHERE $recursive OR sub.depth = 0)" +
                " SELECT path FROM sub WHERE depth > 0", "$path", relativePath, "$recursive", bRecursive))
            {
                while (reader.Read())
                {
                    string folder = reader.GetString(0);
                    if (regex.IsMatch(folder.Substring(folder.LastIndexOf('/') + 1)))
                        paths.Add(FullPath(folder));
                }
            }
        }

        private DbDataReader BeginFileSearch(string condition, int? folderID, string type, string industry, List<object> args)
        {
            args.AddRange(new object[] { "$folder", folderID, "$type", type, "$industry", industry });
            return Query(string.Format(kFileQuery, condition), args.ToArray());
        }

        private IList<T> ReadIndexTable<T>(string table)
        {
            var list = new List<T>();
            using (DbDataReader reader = Query("SELECT value FROM " + table + " ORDER BY idx"))
            {
                while (reader.Read())
                    list.Add((T)(object)reader.GetInt32(0));
            }
            return list;
        }

        /// <summary>
        /// Runs sql on a new read-only connection that closes with the reader; args are name, value pairs.
        /// The connection has net_lower(text), the text lowered by .NET (SQLite's LIKE and lower fold ASCII only).
        /// </summary>
        private DbDataReader Query(string sql, params object[] args)
        {
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabaseLocation, Mode = SqliteOpenMode.ReadOnly }.ToString());
            connection.Open();
            connection.CreateFunction("net_lower", (string text) => text.ToLower());
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < args.Length; i += 2)
                command.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Reads a row; after the last one the reader (and its connection) is closed.
        /// </summary>
        private static bool Next(DbDataReader reader)
        {
            if (reader.Read())
                return true;
            reader.Dispose();
            return false;
        }

        /// <summary>
        /// A path below the content root as the folders table stores it ('' for the root), or null for a path outside it.
        /// </summary>
        private string RelativePath(string path)
        {
            string root = ContentRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            path = path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return null;
            return path.Substring(root.Length).TrimEnd(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }

        private string FullPath(string relativePath)
        {
            return relativePath.Length == 0 ? ContentRoot : Path.Combine(ContentRoot, relativePath.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
