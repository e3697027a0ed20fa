/*
 * Wraps a data parameter for Reporting Services and hands the wrapped object back as a System.Data
 * parameter.
 */
using System.Data;
using Microsoft.ReportingServices.DataExtensions;

namespace Devart.Data.PostgreSql.ReportingServices
{
  internal sealed class AnalysisParameterWrapper : ParameterWrapper
  {
    internal AnalysisParameterWrapper(IDataParameter param)
      : base(param) {}

    public IDataParameter UnderlyingParameter
    {
      get
      {
        return (IDataParameter) this.UnderlyingObject;
      }
    }
  }
}
