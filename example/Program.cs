// Does the report server's part: opens the extension, lists the parameters and prints the rows.
using System;
using Devart.Data.PostgreSql.ReportingServices;
using Microsoft.ReportingServices.DataProcessing;

PostgreSqlConnectionWrapper connection = new PostgreSqlConnectionWrapper();
Console.WriteLine(connection.LocalizedName);
try
{
  // The arguments are the connection string, user name, password and command text, and a missing
  // one throws here and is reported below like any other error.
  connection.ConnectionString = args[0];
  connection.UserName = args[1];
  connection.Password = args[2];
  connection.Open();
  IDbCommand command = connection.CreateCommand();
  command.CommandText = args[3];
  // An optional fifth argument names the command type, such as StoredProcedure, and an unknown
  // name makes Enum.Parse throw.
  command.CommandType = args.Length > 4 ? Enum.Parse<CommandType>(args[4]) : CommandType.Text;
  foreach (IDataParameter parameter in ((IDbCommandAnalysis) command).GetParameters())
    Console.WriteLine("parameter: " + parameter.ParameterName);
  IDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult);
  // The array holds the header first and is then reused as the buffer for each row.
  string[] fields = new string[reader.FieldCount];
  for (int i = 0; i < fields.Length; i++)
    fields[i] = reader.GetName(i);
  Console.WriteLine(string.Join("\t", fields));
  while (reader.Read())
  {
    for (int i = 0; i < fields.Length; i++)
      fields[i] = Convert.ToString(reader.GetValue(i));
    Console.WriteLine(string.Join("\t", fields));
  }
}
catch (Exception exception)
{
  Console.Error.WriteLine("error: " + exception.Message);
  return 1;
}
finally
{
  // This runs on success and on failure alike, before the exit code is returned.
  connection.Close();
}
return 0;
