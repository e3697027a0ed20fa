/*
 * Connection extension that lets Reporting Services reach PostgreSQL through a new
 * PgSqlConnection, with credentials, a fixed display name and wrapped commands.
 */
using Devart.Common;
using Devart.Data.PostgreSql;
using Microsoft.ReportingServices.DataExtensions;
using Microsoft.ReportingServices.DataProcessing;
using Microsoft.ReportingServices.Diagnostics;

namespace Devart.Data.PostgreSql.ReportingServices
{
  [ExtensionLocalizedName(typeof(PostgreSqlConnectionWrapper), "PgSqlProviderLocalizedName")]
  public class PostgreSqlConnectionWrapper : ConnectionWrapper, IDbConnectionExtension
  {
    public PostgreSqlConnectionWrapper()
      : base(new PgSqlConnection())
    {
      ProviderVersionInformation providerVersionInformation = new ProviderVersionInformation();
    }

    public override string LocalizedName
    {
      get
      {
        return PostgreSqlConnectionWrapper.PgSqlProviderLocalizedName;
      }
    }

    /// <summary>
    /// Impersonation values are accepted and ignored.
    /// </summary>
    public string Impersonate
    {
      set {}
    }

    /// <summary>
    /// Integrated security always reads false and setting it has no effect. Credentials are passed
    /// through UserName and Password, which write the connection's UserId and Password.
    /// </summary>
    public bool IntegratedSecurity
    {
      get
      {
        return false;
      }
      set {}
    }

    public string Password
    {
      set
      {
        ((PgSqlConnection) this.UnderlyingConnection).Password = value;
      }
    }

    public string UserName
    {
      set
      {
        ((PgSqlConnection) this.UnderlyingConnection).UserId = value;
      }
    }

    public static string PgSqlProviderLocalizedName
    {
      get
      {
        return "Devart.Data.PostgreSql";
      }
    }

    /// <summary>
    /// Commands are wrapped so Reporting Services gets the transactional ExecuteReader and the
    /// parameter discovery of PgSqlCommandWrapperExtension.
    /// </summary>
    public override IDbCommand CreateCommand()
    {
      return new PgSqlCommandWrapperExtension(this.UnderlyingConnection.CreateCommand());
    }
  }
}
