/*
 * Contract for raw preview sources, which supply an info table, a table built from REST
 * parameters, and the body text for a preview type.
 */
using Selmerel.BaseControls;
using Selmerel.DataModel;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Licensing;
using Selmerel.Transfer;
using System.Data;
using DataRow = System.Data.DataRow;

namespace Selmerel.TransferControls
{
  public interface IRawPreview
  {
    DataTable SetInfoGridData();
    DataTable SetParamsGridData(RecordLayout restParameters);
    string GetBody(RawPreviewType rawDataType, bool isRestOpenApiResponse);
  }
}
