using System.Collections;
using System.Collections.Generic;
using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.PostgreSql.ReportingServices
{
  internal class AnalysisParameterCollection : List<IDataParameter>, IDataParameterCollection, IEnumerable
  {
    /// <summary>
    /// Returns the new count rather than the index, so adding to an empty collection returns 1.
    /// </summary>
    public int Add(IDataParameter parameter)
    {
      base.Add(parameter);
      return this.Count;
    }
  }
}
