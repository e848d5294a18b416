/*
 * Completion event data that reuses every progress field of UploadSliceEventArgs unchanged.
 */
namespace Selmerel.Core.Web
{
    public class UploadCompleteEventArgs : UploadSliceEventArgs
    {

    }
}
