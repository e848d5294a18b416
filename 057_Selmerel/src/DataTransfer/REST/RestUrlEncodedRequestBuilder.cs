/*
 * Fills the body of a form-urlencoded request from the posted form fields. SetBody creates an
 * empty body from the input layout and makes sure its root child at reference 0 exists. It then
 * walks every input record and copies the form value of the same name onto that root, so form
 * fields with no matching record are ignored.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;
using EndpointRequestHttpContext = Selmerel.DataTransfer.REST.HttpContext.RequestFormContext;

namespace Selmerel.DataTransfer.REST;

public class RestUrlEncodedRequestBuilder : RestRequestBuilder
{
    public RestUrlEncodedRequestBuilder(IRestInput restInput) : base(restInput)
    {
    }

    protected override void SetBody(IEndpointRequest context, RecordObject requestObject)
    {
        if (!RestInput.HasRequestBody)
        {
            return;
        }

        var body = BuildBody(context, null);
        this.ParseFormValues(context, body);
        SetRecordObject(body, ref requestObject);
    }

    /// <summary>
    /// The context must be an EndpointRequest; otherwise the as-cast yields null and reading the
    /// form fails.
    /// </summary>
    private void ParseFormValues(IEndpointRequest context, IDataObject body)
    {
        // Every input record is visited; its value is looked up in the form by the record's name.
        bool CanMoveNext(IEnumerator<string> keys, IEnumerator<RecordField> records)
        {
            return records.MoveNext();
        }

        void SetRootNode()
        {
            // Gets Request Root (Zero The Only RootMapped Index in Request as per current rest design)
            var parent        = body.Meta.GetReferencedAt(0);

            // If it's null, crate it.
            if (body.IsReferencedNull(0))
            {
                ((CDataObject) body).SetReferenced(
                    new CDataObject(parent, null, null)
                    , 0);
            }
        }

        SetRootNode();

        var restContext = context as EndpointRequest;
        
        EndpointRequestHttpContext formData = restContext.SerializableHttpContext.Request.Form;
        
        
        IEnumerator<string> formDataKeyEnumerator = formData.Keys.GetEnumerator();
        var restInputRecordsEnumerator = GetRestInputRecords().GetEnumerator();

        while (CanMoveNext(formDataKeyEnumerator, restInputRecordsEnumerator))
        {
            ProcessValues(formData, formDataKeyEnumerator, restInputRecordsEnumerator, body);
        }
    }

    private void ProcessValues(Dictionary<string, Microsoft.Extensions.Primitives.StringValues> formData, IEnumerator<string> keys, IEnumerator<RecordField> records,
        IDataObject body)
    {
        string value;
        var isFormDataValueFound = formData.TryGetValue(records.Current.Name, out Microsoft.Extensions.Primitives.StringValues valueFromDic);
        // A field that was not posted is left untouched.
        if (!isFormDataValueFound)
        {
            return;
        }
        // A field posted more than once becomes one comma-separated string, so a=1&a=2 is stored
        // as "1,2".
        value = (string) valueFromDic;
        ((CDataObject) body.GetReferenced(0)).SetValue(records.Current.Name, value);
    }


    /// <summary>
    /// Ignores both arguments and returns a new, empty object from the input layout on each call.
    /// </summary>
    protected override IDataObject BuildBody(IEndpointRequest context, IDataReaderRest reader)
    {
        return new CDataObject(RestInput.InputLayout);
    }
}
