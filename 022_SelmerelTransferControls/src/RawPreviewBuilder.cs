/*
 * Turns a preview result into the grids and body text of the raw data preview. SetMembers must run
 * first: it takes the members of the result's first row, which every other method reads.
 * SetInfoGridData builds a Name/Value table from rows named ResponseInfo, RequestInfo or User;
 * SetParamsGridData builds a Name/Location/Value table from Parameters and Headers rows and then
 * merges in the REST parameter layout. GetBody returns a GraphQL request or response body, or a
 * JSON body, by preview type. The public methods are virtual so the request and response builders
 * chosen by RawPreviewBuilderFactory can override them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.GraphQL;
using Selmerel.Transfer;
using Newtonsoft.Json.Linq;

namespace Selmerel.TransferControls;

public class RawPreviewBuilder : IRawPreview
{
    public AObject PreviewResult { get; set; }

    public List<ADataRow> Members { get; set; }

    public ISupportsPreviewRawData ItemData { get; set; }

    public DataTable ResponseBodyContent { get; set; }

    public virtual DataTable SetInfoGridData()
    {
        // Each matching row first adds one grid row per column with its default, then values and
        // messages are matched to those grid rows by name.
        DataTable infoGrid = ParamsGridBuilder.AssignDataTable(false);

        void AddInfoRow(ADataRow row)
        {
            if (IsInfo(row))
            {
                row.aType.columns.ForEach(col =>
                {
                    infoGrid.Rows.Add(col.name, col.DefaultValue);
                });

                row.values.ForEach(val => { AddValue(infoGrid, val); });
                row.messages.ForEach(msg => { AddMessage(infoGrid, msg); });

                // Only the first member is followed, and only while it is itself named as an info
                // row, so nested info sections are flattened into the same grid.
                if (row.HasMembers) AddInfoRow(row.members?.First());
            }
        }

        Members?.ForEach(AddInfoRow);

        return infoGrid;
    }

    public virtual DataTable SetParamsGridData(RecordLayout restParameters)
    {
        DataTable paramsGrid = ParamsGridBuilder.AssignDataTable(true);

        Members?.ForEach(row =>
        {
            if (IsParams(row))
            {
                row.aType.columns.ForEach(col =>
                {
                    paramsGrid.Rows.Add(col.name, GetParamsLocation(col.name, restParameters), col.DefaultValue);
                });

                row.values.ForEach(val => { AddValue(paramsGrid, val); });
                row.messages.ForEach(msg => { AddMessage(paramsGrid, msg); });
            }
        });

        // Layout parameters are merged after the row data, so a name already taken from the
        // preview keeps its value unless the parameter is marked as inherited.
        SetHeaderParams(paramsGrid, restParameters);

        const string columnName = "Parameter Location";
        SortGrid(paramsGrid, columnName);

        return paramsGrid;
    }

    private void SortGrid(DataTable dataGrid, string columnName)
    {
        // Only the default view's sort order is set, by the Parameter Location column.
        dataGrid.DefaultView.Sort = dataGrid.Columns[columnName].ColumnName;

        dataGrid = dataGrid.DefaultView.ToTable();
    }

    private string GetParamsLocation(string paramName, RecordLayout restParameters)
    {
        var parameter = restParameters.Fields
            .OfType<RecordField>()
            .FirstOrDefault(param => param.Name == paramName);

        // A name not found in the layout gets a null location, which the grid stores as an empty
        // cell.
        if (parameter is null) return null;

        return parameter.ParameterType.GetDescription();
    }

    protected virtual void SetHeaderParams(DataTable paramsGrid, RecordLayout restParameters)
    {
        var primaryKeyCol = new List<DataColumn>();
        // Making Name the primary key lets rows be looked up by name with Rows.Find; setting it
        // throws if the grid already holds two rows with the same name.
        primaryKeyCol.Add(paramsGrid?.Columns?["Name"]);

        paramsGrid.PrimaryKey = primaryKeyCol?.ToArray();

        var restParamFields = restParameters?.Fields?.ToArray();

        SetHeaderParams(paramsGrid, restParameters, restParamFields);
    }

    void SetHeaderParams(DataTable paramsGrid, RecordLayout restParameters, BaseField[] restParamFields)
    {
        if (restParamFields == null || restParamFields.Length == 0)
        {
            return;
        }

        foreach (RecordField param in restParamFields)
        {
            if (!string.IsNullOrEmpty(param.Name))
            {
                // A parameter with no grid row is added with its location and default value; one
                // that exists is overwritten only when InheritedParameter is "Yes".
                var existingRow = paramsGrid?.Rows?.Find(param?.Name);

                if (existingRow == null)
                {
                    paramsGrid.Rows.Add(param?.Name,
                        GetParamsLocation(param?.Name, restParameters),
                        param?.DefaultValue);
                }
                else if (param != null && param.InheritedParameter == "Yes")
                {
                    existingRow.SetField("Value", param?.DefaultValue);
                }
            }
        }
    }


    public virtual string GetBody(RawPreviewType rawDataType, bool isRestOpenApiResponse)
    {
        return rawDataType switch
        {
            RawPreviewType.GraphQL => GetGraphQLBody(isRestOpenApiResponse),
            RawPreviewType.Json => GetJsonBody(),
            _ => string.Empty
        };
    }

    private string GetGraphQLBody(bool isRestOpenApiResponse)
    {
        // An item of type DataflowItemDataRestResponse is treated as a response even when the flag
        // is false, and then takes its body from the raw Content row.
        isRestOpenApiResponse = IsResponseItem(itemData: ItemData, IsRestOpenApiResponse: isRestOpenApiResponse);

        if (!isRestOpenApiResponse)
        {
            return BuildRequestBody();
        }

        return AddResponseBodyFromRawContent();
    }

    private string BuildRequestBody()
    {
        var requestBody = new JObject();

        var graphQLQuery = (ItemData as DataflowItemDataRestOpenApi)?.GraphQLQuery;

        var keyVariableValues  = new GraphQLVariableHandler().GetGraphQLVariablesAsJSON(graphQLQuery);

        // Both the query and the JSON of its variables are flattened by ToPlainText before being
        // placed in a JSON object with "query" and "variables" properties.
        requestBody.Add(new JProperty("query", ToPlainText(graphQLQuery)));
        requestBody.Add(new JProperty("variables", ToPlainText(keyVariableValues)));

        return requestBody.ToString();
    }

    private string AddResponseBodyFromRawContent()
    {
        // The body is the second cell of the first row whose first cell reads "Content"; with no
        // such row or a null cell the result is null.
        var row = ResponseBodyContent.Rows
            .OfType<DataRow>()
            .FirstOrDefault(row => row.ItemArray.GetAtOrDefault(0)?.ToString() == RawPreviewConstants.Content);

        if (row == null)
        {
            return null;
        }

       var value = row.ItemArray.GetAtOrDefault(1);

        if (value is null) return null;

        return value.ToString()?.BeautifyJson();
    }

    private string ToPlainText(string query)
    {
       // Each double space becomes one and line breaks are dropped, so "{\n  a\n}" becomes "{ a}";
       // lines are joined without a space.
       return  query.Replace("  " , " ").Replace("\n" , "").Replace("\r" , "");
    }

    protected bool IsInfo(ADataRow row)
    {
        return row?.name is "ResponseInfo" or "RequestInfo" or "User";
    }

    private bool IsParams(ADataRow row)
    {
        return row?.name is "Parameters" or "Headers";
    }

    private void AddValue(DataTable dataTable, ADataValue currentValue)
    {
        // Values whose name matches no grid row are ignored.
        var row = dataTable.Rows.OfType<DataRow>().FirstOrDefault(x => x["Name"]?.ToString() == currentValue.name);

        if (row != null)
        {
            // Only the RawBytes row goes through conversion; for any other row, or when conversion
            // gives no string, the value is stored as it is.
            row["Value"] = RawByte(row, currentValue) ?? currentValue.value;
        }
    }

    private string RawByte(DataRow row, ADataValue value)
    {
        object convertedValue = null;

        if ((string)row["Name"] == "RawBytes")
        {
            ValueConverter.TryConvertIncomingData(value.value, typeof(byte[]), out convertedValue);
        }

        return convertedValue as string;
    }

    private void AddMessage(DataTable dataTable, AMessage currentmsg)
    {
        var row = dataTable.Rows.OfType<DataRow>().FirstOrDefault(x => x["Name"]?.ToString() == currentmsg.column);

        if (row != null)
        {
            // A message is shown as the error of the grid row whose name equals the message's
            // column.
            row.RowError = currentmsg.message;
        }
    }

    private string GetJsonBody()
    {
        string response = string.Empty;
        Members?.ForEach(row =>
        {
            // When several rows are named Body or JSON_Body, the last one wins; with none the body
            // stays empty.
            if (row?.name is "Body" or "JSON_Body")
            {
                response = row.ToDataObject(row.aType.ToMeta()).ToJson(true, true, true);
            }
        });
        return response;
    }

    internal bool IsResponseItem(ISupportsPreviewRawData itemData, bool IsRestOpenApiResponse)
    {
        return itemData is DataflowItemDataRestResponse || IsRestOpenApiResponse;
    }

    internal string GetInfoPageTitle(ISupportsPreviewRawData itemData, bool IsRestOpenApiResponse)
    {
        return !IsResponseItem(itemData, IsRestOpenApiResponse)
            ? "RequestInfo"
            : "ResponseInfo";
    }

    public virtual void SetMembers(ISupportsPreviewRawData itemData)
    {
        // Members is null when there is no result or no first row, and every grid method then
        // returns an empty table.
        Members = PreviewResult?.rows?.GetAtOrDefault(0)?.members;

        ItemData = itemData;
    }
}
