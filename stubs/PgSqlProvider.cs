// Small working stand-in for the PostgreSQL provider classes, handing on to Npgsql.
using System;
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;

namespace Devart.Common
{
  public class ProviderVersionInformation {}
}

namespace Devart.Data.PostgreSql
{
  public class PgSqlConnection : IDbConnection
  {
    private NpgsqlTransaction transaction;
    internal NpgsqlConnection Connection { get; } = new NpgsqlConnection();
    public string ConnectionString { get => Connection.ConnectionString; set => Connection.ConnectionString = value; }
    public string UserId { set => ConnectionString = new NpgsqlConnectionStringBuilder(ConnectionString) { Username = value }.ToString(); }
    public string Password { set => ConnectionString = new NpgsqlConnectionStringBuilder(ConnectionString) { Password = value }.ToString(); }
    public int ConnectionTimeout => Connection.ConnectionTimeout;
    public string Database => Connection.Database;
    public ConnectionState State => Connection.State;
    public void Open() => Connection.Open();
    public void Close() => Connection.Close();
    public void Dispose() => Connection.Dispose();
    public void ChangeDatabase(string databaseName) => Connection.ChangeDatabase(databaseName);
    public PgSqlCommand CreateCommand() => new PgSqlCommand { Connection = this };
    IDbCommand IDbConnection.CreateCommand() => CreateCommand();
    public IDbTransaction BeginTransaction() => transaction = Connection.BeginTransaction();
    public IDbTransaction BeginTransaction(IsolationLevel level) => transaction = Connection.BeginTransaction(level);
    public void Commit() => transaction.Commit();
    public void Rollback() => transaction.Rollback();
  }

  public class PgSqlCommand : NpgsqlCommand
  {
    private PgSqlConnection connection;

    static PgSqlCommand() => AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);

    public new PgSqlConnection Connection
    {
      get => connection;
      set { connection = value; base.Connection = value.Connection; }
    }

    public bool ParameterCheck
    {
      set
      {
        if (value)
          foreach (Match match in Regex.Matches(CommandText, @"(?<!:):(\w+)"))
            if (!Parameters.Contains(match.Groups[1].Value))
              Parameters.Add(new PgSqlParameter { ParameterName = match.Groups[1].Value });
      }
    }

    /// <summary>
    /// This stub loads every row into a DataTable and returns a reader over it, whereas the
    /// provider's own command returns its PgSqlDataReader.
    /// </summary>
    public new IDataReader ExecuteReader()
    {
      DataTable table = new DataTable();
      using (NpgsqlDataReader reader = base.ExecuteReader())
        table.Load(reader);
      return table.CreateDataReader();
    }
  }

  public class PgSqlParameter : NpgsqlParameter {}

  public static class PgSqlCommandBuilder
  {
    public static void DeriveParameters(PgSqlCommand command)
    {
      NpgsqlCommandBuilder.DeriveParameters(command);
      for (int i = 0; i < command.Parameters.Count; i++)
      {
        NpgsqlParameter derived = command.Parameters[i];
        command.Parameters[i] = new PgSqlParameter { ParameterName = derived.ParameterName, Direction = derived.Direction, NpgsqlDbType = derived.NpgsqlDbType };
      }
    }
  }
}
