/*
 * Base class for the pagination editors. Setting ItemData stores the REST item and then calls
 * RefreshView, which subclasses override to load their controls from it. CreatePaginationControl
 * maps a pagination pattern to a new instance of the matching editor subclass.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls.RestApi
{
    public class ApiPaginationControlBaseWPF : BaseUserControlWPF
    {
        private DataflowItemDataRestOpenApi _ItemData;
        public DataflowItemDataRestOpenApi ItemData
        {
            get { return _ItemData; }
            set
            {
                _ItemData = value;
                RefreshView();
            }
        }

        public static ApiPaginationControlBaseWPF CreatePaginationControl(RestPaginationPattern paginationPattern)
        {
            switch (paginationPattern)
            {
                case RestPaginationPattern.Offset:
                    {
                        return new ApiPaginationOffsetControlWPF();
                    }
                case RestPaginationPattern.Cursor:
                    {
                        return new ApiPaginationCursorControlWPF();
                    }
                case RestPaginationPattern.NextUrl:
                    {
                        return new ApiPaginationNextUrlControlWPF();
                    }
                case RestPaginationPattern.PageNumber:
                    {
                        return new ApiPaginationPageNumberControlWPF();
                    }
                // Any pattern without a matching editor yields null, so callers must check the
                // result, as the host control does before adding it to its panel.
                default:
                    {
                        return null;
                    }
            }
        }        
    }
}
