/*
 * Loads a transfer settings file, converts it into a dataflow through XferToDfImp, and saves the
 * result beside the input with a .df extension, flagged to be auto laid out when next loaded.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public static class XferToDf
{
    public static DataflowDocument ConvertXfer(string xferFilePath)
    {
        var persister = new TransferPersister();
        var imp = new XferToDfImp(persister.LoadXmlFromFile(xferFilePath), xferFilePath);

        var dataflow = imp.CreateDataflow();

        var targetFilePath = FilePath.ChangeExtension(xferFilePath, ".df");

        dataflow.AutoLayoutOnNextLoad = true;
        dataflow.Save(targetFilePath);

        return dataflow;
    }
}
