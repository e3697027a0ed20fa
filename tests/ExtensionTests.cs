using System;
using System.Linq;
using Microsoft.ReportingServices.DataExtensions;
using Microsoft.ReportingServices.DataProcessing;
using Xunit;

namespace Devart.Data.PostgreSql.ReportingServices.Tests
{
  public class ExtensionTests
  {
    private static PostgreSqlConnectionWrapper Open(string password = "postgres")
    {
      PostgreSqlConnectionWrapper connection = new PostgreSqlConnectionWrapper();
      connection.ConnectionString = "Host=127.0.0.1;Database=postgres";
      connection.UserName = "postgres";
      connection.Password = password;
      connection.Open();
      return connection;
    }

    private static IDbCommand Command(IDbConnection connection, string text, CommandType type = CommandType.Text)
    {
      IDbCommand command = connection.CreateCommand();
      command.CommandText = text;
      command.CommandType = type;
      return command;
    }

    private static string Read(IDbConnection connection, string text)
    {
      IDataReader reader = Command(connection, text).ExecuteReader(CommandBehavior.SingleResult);
      // The column names come first, joined by spaces, and each row adds ";" and its values, so g
      // and g * 2 over 1 and 2 give "g twice;1 2;2 4".
      string rows = string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(reader.GetName));
      while (reader.Read())
        rows += ";" + string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue));
      return rows;
    }

    private static string[] Names(IDataParameterCollection parameters)
    {
      return parameters.Cast<IDataParameter>().Select(parameter => parameter.ParameterName).ToArray();
    }

    [Fact]
    public void OpensWithTheReportCredentialsOnly()
    {
      PostgreSqlConnectionWrapper connection = Open();
      Assert.Equal("Devart.Data.PostgreSql", connection.LocalizedName);
      connection.Close();
      Assert.ThrowsAny<Exception>(() => Open("wrong"));
    }

    [Fact]
    public void RunsAQueryInACommittedTransaction()
    {
      PostgreSqlConnectionWrapper connection = Open();
      Assert.Equal("g twice;1 2;2 4", Read(connection, "select g, g * 2 as twice from generate_series(1, 2) g"));
      // The create and insert run as separate commands with no explicit commit, and the count
      // after reopening shows that both were kept.
      Read(connection, "create table rs_committed (id serial)");
      Read(connection, "insert into rs_committed default values");
      connection.Close();
      connection = Open();
      try
      {
        Assert.Equal("count;1", Read(connection, "select count(*) from rs_committed"));
      }
      finally
      {
        // The table is dropped in finally, so a failed assertion leaves nothing behind for the
        // next run.
        Read(connection, "drop table if exists rs_committed");
        connection.Close();
      }
    }

    [Fact]
    public void RollsBackAndPassesOnAFailure()
    {
      PostgreSqlConnectionWrapper connection = Open();
      Read(connection, "create temp table rs_rolled_back (id serial)");
      // The insert runs before the division by zero in the same command, and the count of 0 below
      // shows that it was undone while the exception still reached the caller.
      Assert.ThrowsAny<Exception>(() => Read(connection, "insert into rs_rolled_back default values; select 1 / 0"));
      Assert.Equal("count;0", Read(connection, "select count(*) from rs_rolled_back"));
      connection.Close();
    }

    [Fact]
    public void ListsThePlaceholdersOfATextQuery()
    {
      PostgreSqlConnectionWrapper connection = Open();
      // The ::int cast must not count as a placeholder, so only lo and hi are expected.
      IDbCommand command = Command(connection, "select :lo::int, :hi");
      IDataParameterCollection parameters = ((IDbCommandAnalysis) command).GetParameters();
      Assert.Equal(new[] { "lo", "hi" }, Names(parameters));
      // Listing the placeholders must not add parameters to the provider command.
      Assert.Empty(((PgSqlCommand) ((CommandWrapperExtension) command).UnderlyingCommand).Parameters);
      // Adding to the returned list gives index 2, the slot after lo and hi, even for a parameter
      // it already holds.
      Assert.Equal(2, parameters.Add(parameters.Cast<IDataParameter>().First()));
      command.CommandType = CommandType.TableDirect;
      Assert.Empty(Names(((IDbCommandAnalysis) command).GetParameters()));
      connection.Close();
    }

    [Fact]
    public void ListsTheInputArgumentsOfAStoredFunction()
    {
      PostgreSqlConnectionWrapper connection = Open();
      // a is in, b is inout and c is out, and only a and b are expected.
      Read(connection, "create function rs_arguments(a int, inout b int, out c int) as 'select b, a' language sql");
      try
      {
        IDbCommand command = Command(connection, "\"rs_arguments\"", CommandType.StoredProcedure);
        PgSqlCommand underlying = (PgSqlCommand) ((CommandWrapperExtension) command).UnderlyingCommand;
        // This parameter is already on the command, so the checks can show that analysis leaves
        // the command's text and parameters as they were.
        PgSqlParameter held = new PgSqlParameter { ParameterName = "held" };
        underlying.Parameters.Add(held);
        Assert.Equal(new[] { "a", "b" }, Names(((IDbCommandAnalysis) command).GetParameters()));
        Assert.Equal("\"rs_arguments\"", command.CommandText);
        Assert.Same(held, Assert.Single(underlying.Parameters));
      }
      finally
      {
        Read(connection, "drop function rs_arguments");
        connection.Close();
      }
    }
  }
}
