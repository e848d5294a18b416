using System.Windows.Controls;
using Selmerel.Core.AI;
using Selmerel.IDE.BaseWPF;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI;

/// <summary>
///   Class DataPrepClientContext
/// </summary>
/// <seealso cref="AiClientContext" />
public class DataPrepClientContext : AiClientContext, IDataPrepClientContext
{
    /// <summary>
    /// Gets a value indicating the category.
    /// </summary>
    /// <value>The category.</value>
    public override string Category => base.Category + ".Data Prep";

    /// <summary>
    /// Gets AI data prep window information.
    /// </summary>
    /// <param name="options">The options.</param>
    public AiDataPrepWindowInfo GetAiDataPrepWindowInfo(AiDataPrepWindowOptions options)
    {
        // Re-entering on the UI thread lets the data-prep window be read on the thread that owns
        // it.
        if (SelectedDocument is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
        {
            return windowControl.Dispatcher.Invoke(() => GetAiDataPrepWindowInfo(options));
        }

        if (SelectedDocument is Atl.DocumentWindowDataprepWPF dataPrepWindow)
        {
           return dataPrepWindow.GetDataPrepWindowInfo();
        }

        // Any other document type, or none selected, yields an empty info object instead of null.
        return new AiDataPrepWindowInfo();
    }
}
