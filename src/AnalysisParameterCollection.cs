using System.Collections;
using System.Collections.Generic;
using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.PostgreSql.ReportingServices
{
  internal class AnalysisParameterCollection : List<IDataParameter>, IDataParameterCollection, IEnumerable
  {
    /// <summary>
    /// Returns the index at which the parameter was added, as IList.Add does.
    /// </summary>
    public int Add(IDataParameter parameter)
    {
      base.Add(parameter);
      return this.Count - 1;
    }
  }
}
