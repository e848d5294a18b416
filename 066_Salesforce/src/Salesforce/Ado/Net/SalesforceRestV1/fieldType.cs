namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// Field types as the describe call names them in each field's "type" value.
    /// </summary>
    public enum fieldType
    {
        @string,
        picklist,
        multipicklist,
        combobox,
        reference,
        base64,
        boolean,
        currency,
        textarea,
        @int,
        @double,
        percent,
        phone,
        id,
        date,
        datetime,
        time,
        url,
        email,
        encryptedstring,
        address,
        anyType,
        json,
    }
}
