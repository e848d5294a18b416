/*
 * Contract of the program editor that editor elements call back into: it places row controls by
 * index, scrolls, transmits the program in several ways, and manages layer rows and their editors.
 */
namespace JaldaLin
{
    public interface IEditor
    {
        IProgram? Program { get; }
        void ColorUpdated();
        void SetScrollable(bool scrollable);
        bool IsEffectInGroupSelectedByUser { get; set; }
        double AbsoluteY { get; }
        double Height { get; }
        void AddView(View view);
        void AddView2(View view);
        /// <summary>
        /// The four overloads add optional spacing and a DoubleLabel before a row's controls.
        /// </summary>
        void AddElementControls(int rowIndex, params View[] controls);
        void AddElementControls(int rowIndex, double spacing, params View[] controls);
        void AddElementControls(int rowIndex, DoubleLabel labels, params View[] controls);
        void AddElementControls(int rowIndex, double spacing, DoubleLabel label, params View[] controls);
        void RemoveElementControls(params View[] controls);
        void UpdateProgramEffect(int effectId);
        void OnProgramUpdated(EditorElement sender);
        /// <summary>
        /// Scrolls either to an element, which defaults to null, or to a row index.
        /// </summary>
        Task ScrollToControl(Element? element = null);
        Task ScrollToControl(int index);
        /// <summary>
        /// Four transmit variants; TransmitProgramThrottled takes whether to send the full program.
        /// </summary>
        void TransmitFullProgram();
        void TransmitProgram();
        void TransmitProgramForChaserConfig();
        void TransmitProgramThrottled(bool sendFull);

        bool AddLayer(bool withCall);
        void RemoveLayer(LayerElement layerElement);
        void HideOtherEditor(LayerElement layerElement);
        void ToggleEditor(LayerElement layerElement, LayerEditorType editorType);
        bool OnStartLayerChange(LayerElement layerElement);
        void OnLayerChanged(ILayer layer, LayerParam parameter);

        void HighlightLayer(LayerElement layer);
        LayerGeometryEditorElement? FindLayerGeometryEditor(ILayer layer);
        LayerEditorElement? FindLayerEditor();
        bool IsLastHighlightedLayer(ILayer layer);
        bool CanSave();
    }
}
