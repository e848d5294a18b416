using Selmerel.Transfer;
using IDiagramViewComponent = Selmerel.WindowsControls.IDiagramViewComponent;

namespace Selmerel.TransferControls;

/// <summary>
/// This is the diagram document for virtual data models; its flow document is the virtual model.
/// </summary>
internal class DiagramDocumentDataModelVirtual : DiagramDocumentDataModelBase
{
    public DiagramDocumentDataModelVirtual(IDiagramViewComponent diagramViewComponent) : base(diagramViewComponent) { }

    public new DataModelDocumentVirtual FlowDocument
    {
        get => base.FlowDocument as DataModelDocumentVirtual;
        set => base.FlowDocument = value;
    }
}
