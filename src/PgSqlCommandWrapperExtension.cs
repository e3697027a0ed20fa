/*
 * Adapts a PostgreSQL command to the Reporting Services command interface, running queries inside
 * a connection transaction and discovering parameters for report design. GetParameters branches on
 * command type: text commands read the command's own parameter collection after ParameterCheck is
 * toggled, and stored procedures go through GetStoredProcedureParameters. That method derives the
 * signature on the live command, then restores its text and parameters. Each result is wrapped in
 * AnalysisParameterWrapper inside an AnalysisParameterCollection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Devart.Data.PostgreSql;
using Microsoft.ReportingServices.DataExtensions;
using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.PostgreSql.ReportingServices
{
  public class PgSqlCommandWrapperExtension : CommandWrapperExtension, IDbCommandAnalysis
  {
    internal PgSqlCommandWrapperExtension(System.Data.IDbCommand command)
      : base(command) {}

    /// <summary>
    /// A failure during execution is rolled back and passed on to the caller.
    /// </summary>
    public override Microsoft.ReportingServices.DataProcessing.IDataReader ExecuteReader(Microsoft.ReportingServices.DataProcessing.CommandBehavior behavior)
    {
      PgSqlCommand pgSqlCommand = (PgSqlCommand) this.UnderlyingCommand;
      // Commit runs as soon as the reader is created, so the transaction covers starting the
      // query.
      pgSqlCommand.Connection.BeginTransaction();
      DataReaderWrapper dataReaderWrapper = null;
      try
      {
        dataReaderWrapper = new DataReaderWrapper(pgSqlCommand.ExecuteReader());
        pgSqlCommand.Connection.Commit();
      }
      catch
      {
        pgSqlCommand.Connection.Rollback();
        throw;
      }
      return dataReaderWrapper;
    }

    public Microsoft.ReportingServices.DataProcessing.IDataParameterCollection GetParameters()
    {
      Microsoft.ReportingServices.DataProcessing.IDataParameterCollection parameterCollection = new AnalysisParameterCollection();
      PgSqlCommand underlyingCommand = (PgSqlCommand) this.UnderlyingCommand;
      if (this.CommandType == Microsoft.ReportingServices.DataProcessing.CommandType.Text)
      {
        // The loop copies whatever Parameters holds after ParameterCheck is toggled. The later
        // Clear leaves the command with no parameters, including any it had before the call.
        underlyingCommand.ParameterCheck = true;
        underlyingCommand.ParameterCheck = false;
        foreach (PgSqlParameter parameter in underlyingCommand.Parameters)
        {
          Microsoft.ReportingServices.DataProcessing.IDataParameter dataParameter = new AnalysisParameterWrapper(parameter);
          dataParameter.ParameterName = parameter.ParameterName;
          parameterCollection.Add(dataParameter);
        }
        underlyingCommand.Parameters.Clear();
      }
      else
      {
        // Command types other than Text and StoredProcedure yield an empty collection.
        if (this.CommandType != Microsoft.ReportingServices.DataProcessing.CommandType.StoredProcedure)
          return parameterCollection;
        foreach (System.Data.IDataParameter parameter in this.GetStoredProcedureParameters())
        {
          parameterCollection.Add(new AnalysisParameterWrapper(parameter));
        }
      }
      return parameterCollection;
    }

    private ArrayList GetStoredProcedureParameters()
    {
      PgSqlCommand underlyingCommand = (PgSqlCommand) this.UnderlyingCommand;
      if (underlyingCommand.CommandType != System.Data.CommandType.StoredProcedure)
        return null;
      ArrayList inputParameters = new ArrayList();
      // The caller's parameters are copied aside because derivation runs on this same command
      // after Clear. The finally block puts them back in their original order, even if derivation
      // throws.
      ArrayList savedParameters = new ArrayList(underlyingCommand.Parameters.Count);
      foreach (PgSqlParameter parameter in underlyingCommand.Parameters)
        savedParameters.Add(parameter);
      underlyingCommand.Parameters.Clear();
      string commandText = underlyingCommand.CommandText;
      // Enclosing double quotes are stripped: the 11-character text "\"get_sales\"" becomes
      // get_sales via Substring(1, 9). The original text is put back in finally.
      if (commandText.Length >= 2 && commandText[0] == '"' && commandText[commandText.Length - 1] == '"')
        underlyingCommand.CommandText = commandText.Substring(1, commandText.Length - 2);
      try
      {
        PgSqlCommandBuilder.DeriveParameters(underlyingCommand);
        foreach (PgSqlParameter parameter in underlyingCommand.Parameters)
        {
          // Only Input and InputOutput parameters are returned; Output and ReturnValue entries are
          // dropped.
          if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
            inputParameters.Add(parameter);
        }
      }
      finally
      {
        if (underlyingCommand.CommandText != commandText)
          underlyingCommand.CommandText = commandText;
        underlyingCommand.Parameters.Clear();
        foreach (PgSqlParameter parameter in savedParameters)
          underlyingCommand.Parameters.Add(parameter);
      }
      return inputParameters;
    }
  }
}
