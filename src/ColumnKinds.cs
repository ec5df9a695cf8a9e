using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

/// <summary>
/// Reads the report database: the tables the validator runs on, the grid's column kinds and single
/// rows for the column trees. The database file is named by the DatabaseFile setting and gets
/// schema.sql when it is new.
/// </summary>
internal class ColumnKinds
{
    [Flags]
    private enum Kind
    {
        None = 0,
        Standard = 1,
        Numeric = 2,
        Amount = 4,
        Count = 8,
        YesNo = 16,
        Date = 32,
        Locked = 64,
        PlusMinus = 128,
        Tag = 256,
        Scalable = 512
    }

    // Every column kind of fg_column_for_dimension_count, listed once with what it is.
    private static readonly Dictionary<string, Kind> kinds = new Dictionary<string, Kind>(StringComparer.OrdinalIgnoreCase)
    {
        { "AMOUNT", Kind.Standard | Kind.Numeric | Kind.Amount | Kind.Scalable },
        { "COUNT", Kind.Standard | Kind.Numeric | Kind.Count },
        { "FLAG", Kind.Standard | Kind.Numeric },
        { "YESNO", Kind.Standard | Kind.YesNo },
        { "DATE", Kind.Standard | Kind.Date },
        { "NUMBER", Kind.Standard },
        { "LOCKED", Kind.Locked },
        { "PLUSMINUS", Kind.PlusMinus | Kind.Scalable },
        { "TAG", Kind.Tag },
        { "CLONE", Kind.None }
    };

    private DataTable structures;

    public EntityScope Scope = EntityScope.Consolidated;

    public SqliteConnection GetConnection()
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DatabaseFile"]);
        bool isNew = !File.Exists(file);
        SqliteConnection connection = new SqliteConnection("Data Source=" + file + ";Version=3");
        connection.Open();
        if (isNew)
        {
            using (SqliteCommand command = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), connection))
            {
                command.ExecuteNonQuery();
            }
        }
        return connection;
    }

    /// <summary>
    /// Runs the query on the connection, closes it and returns the rows. Values are passed as
    /// parameters @p0, @p1 and so on.
    /// </summary>
    public DataTable ReadTable(SqliteConnection connection, string sql, params object[] values)
    {
        using (connection)
        using (SqliteCommand command = Command(connection, sql, values))
        using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
        {
            DataTable table = new DataTable();
            adapter.Fill(table);
            return table;
        }
    }

    public DataTable ReadTable(string sql, params object[] values)
    {
        return ReadTable(GetConnection(), sql, values);
    }

    public DataRow GetRow(SqliteConnection connection, string sql)
    {
        DataTable table = ReadTable(connection, sql);
        return table.Rows.Count > 0 ? table.Rows[0] : null;
    }

    public void Execute(string sql, params object[] values)
    {
        using (SqliteConnection connection = GetConnection())
        using (SqliteCommand command = Command(connection, sql, values))
        {
            command.ExecuteNonQuery();
        }
    }

    private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
    {
        SqliteCommand command = new SqliteCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        }
        return command;
    }

    /// <summary>
    /// The first row that the filter selects, or null. A lookup that may not throw returns null for
    /// a filter the table cannot evaluate.
    /// </summary>
    public DataRow FindRow(DataTable table, string filter, bool caseSensitive = false, bool throwOnError = true)
    {
        bool wasCaseSensitive = table.CaseSensitive;
        try
        {
            table.CaseSensitive = caseSensitive;
            DataRow[] rows = table.Select(filter);
            return rows.Length > 0 ? rows[0] : null;
        }
        catch (Exception error)
        {
            if (throwOnError)
            {
                throw;
            }
            Logger.Write(error.Message);
            return null;
        }
        finally
        {
            table.CaseSensitive = wasCaseSensitive;
        }
    }

    public bool IsBatchMode()
    {
        return ValueConverter.ToBool(ConfigurationManager.AppSettings["BatchMode"]);
    }

    /// <summary>
    /// The schema table, keyed by the element name with '_' for ':'.
    /// </summary>
    public DataTable GetSchema()
    {
        DataTable table = ReadTable("select * from xbrl_schema");
        table.PrimaryKey = new DataColumn[] { table.Columns["element_key"] };
        return table;
    }

    public DataTable GetScriptData()
    {
        return ReadTable("select * from xbrl_script_data");
    }

    /// <summary>
    /// The structures and the document type (0 or 1) each belongs to, read once.
    /// </summary>
    public DataTable GetStructures()
    {
        if (structures == null)
        {
            structures = ReadTable("select structure_name, document_type from xbrl_structure");
        }
        return structures;
    }

    public DataTable GetCalculations()
    {
        return ReadTable("select * from xbrl_calculation");
    }

    public static bool IsStandardKind(string kind) { return Is(kind, Kind.Standard); }
    public static bool IsNumericKind(string kind) { return Is(kind, Kind.Numeric); }
    public static bool IsAmountKind(string kind) { return Is(kind, Kind.Amount); }
    public static bool IsCountKind(string kind) { return Is(kind, Kind.Count); }
    public static bool IsYesNoKind(string kind) { return Is(kind, Kind.YesNo); }
    public static bool IsDateKind(string kind) { return Is(kind, Kind.Date); }
    public static bool IsLockedKind(string kind) { return Is(kind, Kind.Locked); }
    public static bool IsPlusMinusKind(string kind) { return Is(kind, Kind.PlusMinus); }
    public static bool IsTagKind(string kind) { return Is(kind, Kind.Tag); }
    public static bool IsScalableKind(string kind) { return Is(kind, Kind.Scalable); }

    /// <summary>
    /// A comet value_list names its choices separated by commas.
    /// </summary>
    public static bool HasValueList(string valueList)
    {
        return !ValueConverter.IsBlank(valueList);
    }

    private static bool Is(string kind, Kind flag)
    {
        Kind found;
        return kind != null && kinds.TryGetValue(kind, out found) && (found & flag) != 0;
    }
}
