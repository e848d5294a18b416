/*
 * A list of received items that classifies itself for extraction. It reports Text when every entry
 * is text, File when every entry is a file, and Mixed otherwise.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

public class MultipartDataList : List<MultipartData>
{
    public StreamType StreamType
    {
        get
        {
            // An empty list reports Text, because All is true when there are no elements.
            if (AreAllText())
            {
                return StreamType.Text;
            }
            else if (AreAllFiles())
            {
                return StreamType.File;
            }

            return StreamType.Mixed;
        }
    }

    private bool AreAllText()
    {
        return this.All(data => data.FieldType == MultipartFieldType.Text);
    }

    private bool AreAllFiles()
    {
        return this.All(data => data.FieldType == MultipartFieldType.File);
    }

    private bool AreMixedStreams()
    {
        return !AreAllText() && !AreAllFiles();
    }
}
