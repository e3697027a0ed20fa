// Plain stand-in for the report server's data extension types, which the host program supplies.
using System;
using System.Collections;

namespace Microsoft.ReportingServices.DataProcessing
{
  public enum CommandType { Text = 1, StoredProcedure = 4, TableDirect = 512 }

  public enum CommandBehavior { SingleResult = 1 }

  public interface IDataParameter { string ParameterName { get; set; } }

  public interface IDataParameterCollection : IEnumerable { int Add(IDataParameter parameter); }

  public interface IDataReader
  {
    int FieldCount { get; }
    string GetName(int fieldIndex);
    object GetValue(int fieldIndex);
    bool Read();
  }

  /// <summary>
  /// The report server's IDbCommand also has Parameters, CommandTimeout, Transaction,
  /// CreateParameter and Cancel, which this stub leaves out.
  /// </summary>
  public interface IDbCommand
  {
    string CommandText { get; set; }
    CommandType CommandType { get; set; }
    IDataReader ExecuteReader(CommandBehavior behavior);
  }

  public interface IDbCommandAnalysis { IDataParameterCollection GetParameters(); }

  /// <summary>
  /// The report server's IDbConnection also declares ConnectionTimeout and BeginTransaction, which
  /// this stub leaves out.
  /// </summary>
  public interface IDbConnection
  {
    string ConnectionString { get; set; }
    string LocalizedName { get; }
    void Open();
    void Close();
    IDbCommand CreateCommand();
  }

  public interface IDbConnectionExtension : IDbConnection
  {
    string UserName { set; }
    string Password { set; }
  }
}

namespace Microsoft.ReportingServices.DataExtensions
{
  using Microsoft.ReportingServices.DataProcessing;

  public abstract class ConnectionWrapper : IDbConnection
  {
    protected ConnectionWrapper(System.Data.IDbConnection connection) { UnderlyingConnection = connection; }
    public System.Data.IDbConnection UnderlyingConnection { get; }
    public string ConnectionString { get => UnderlyingConnection.ConnectionString; set => UnderlyingConnection.ConnectionString = value; }
    public abstract string LocalizedName { get; }
    public void Open() => UnderlyingConnection.Open();
    public void Close() => UnderlyingConnection.Close();
    public abstract IDbCommand CreateCommand();
  }

  public abstract class CommandWrapperExtension : IDbCommand
  {
    protected CommandWrapperExtension(System.Data.IDbCommand command) { UnderlyingCommand = command; }
    public System.Data.IDbCommand UnderlyingCommand { get; }
    public string CommandText { get => UnderlyingCommand.CommandText; set => UnderlyingCommand.CommandText = value; }
    public CommandType CommandType { get => (CommandType) UnderlyingCommand.CommandType; set => UnderlyingCommand.CommandType = (System.Data.CommandType) value; }
    public abstract IDataReader ExecuteReader(CommandBehavior behavior);
  }

  public class DataReaderWrapper : IDataReader
  {
    private readonly System.Data.IDataReader reader;
    public DataReaderWrapper(System.Data.IDataReader reader) { this.reader = reader; }
    public int FieldCount => reader.FieldCount;
    public string GetName(int fieldIndex) => reader.GetName(fieldIndex);
    public object GetValue(int fieldIndex) => reader.GetValue(fieldIndex);
    public bool Read() => reader.Read();
  }

  public class ParameterWrapper : IDataParameter
  {
    public ParameterWrapper(System.Data.IDataParameter parameter) { UnderlyingObject = parameter; }
    public object UnderlyingObject { get; }
    public string ParameterName { get => ((System.Data.IDataParameter) UnderlyingObject).ParameterName; set => ((System.Data.IDataParameter) UnderlyingObject).ParameterName = value; }
  }
}

namespace Microsoft.ReportingServices.Diagnostics
{
  public sealed class ExtensionLocalizedNameAttribute : Attribute
  {
    public ExtensionLocalizedNameAttribute(Type type, string name) {}
  }
}
