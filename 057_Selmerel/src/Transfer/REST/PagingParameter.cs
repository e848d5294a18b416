using Selmerel.Core;

namespace Selmerel.Transfer.Rest
{
    /// <summary>
    /// The field that carries the next page for URL paging: its name and where it is found in the
    /// response.
    /// </summary>
    public class PagingParameter
    {
        public string Name { get; set; }

        public RestParameterLocationType ParameterLocation { get; set; }
    }
}
