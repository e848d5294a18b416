namespace Selmerel.Transfer.Server;

internal class CatalogResponseBuilder
{
    /// <summary>
    /// The response body is only the job id in decimal, for example 42 becomes "42".
    /// </summary>
    public string Build(long jobId)
    {
        // By issue DQ-10797 response will be job id
        return $"{jobId}";
    }
}
