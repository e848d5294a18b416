/*
 * Edits the layout of a REST response step by binding the DataflowItemDataRestResponse held in
 * Action to the inherited layout builder control. RefreshView stores that response in
 * _RestResponse and gives the builder a layout info object made by RestOpenApiLayoutFactory. Later
 * edits arrive through LayoutBuilderControl_MetaModified, which copies the edited layout back onto
 * the response. The two generate options write ResponseText, build a JSON-based body layout from
 * it and reload the builder. The generate-option handler is attached in the constructor, attached
 * again on Loaded, and detached on Unloaded or by Clean.
 */
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Editors;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// WPF editor for editing response output layout
    /// </summary>

    public class RestResponseOutputLayoutEditorWPF : RestPublishingLayoutBaseEditorWPF
    {
        #region Ctor
        public RestResponseOutputLayoutEditorWPF()
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += CommandsHandler;
            Unloaded += RestResponseOutputLayoutEditorWPF_Unloaded;
            Loaded += RestResponseOutputLayoutEditorWPF_Loaded;
        }

        private void RestResponseOutputLayoutEditorWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before adding it keeps a single subscription, because the
            // constructor has already attached it and Loaded can fire again after an unload.
            // Without the removal, each option would run CommandsHandler twice.
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= CommandsHandler;
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += CommandsHandler;
        }

        private void RestResponseOutputLayoutEditorWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= CommandsHandler;
        }
        #endregion

        /// <summary>
        /// Detaches the generate-option handler. Removing a delegate that is not attached has no
        /// effect on a C# event, so calling this after Unloaded is harmless.
        /// </summary>
        public void Clean()
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= CommandsHandler;
        }
        /// <summary>
        /// Set only in InitializeOutput when Action is a response. While it is null, CanBuildMeta
        /// stops Modify from running. The generate options read it directly and expect an earlier
        /// RefreshView to have set it.
        /// </summary>
        private DataflowItemDataRestResponse _RestResponse;
        /// <summary>
        /// The builder's tree is offered only for JSON or SOAP XML content types; every other
        /// content type hides it.
        /// </summary>
        protected override bool ShowTree
        {
            get
            {
                var restOutput = Action as DataflowItemDataApiPublishingBase;
                return ApiContentTypeChecker.IsJsonContentType(restOutput.ContentType) || ApiContentTypeChecker.IsSOAPXmlContentType(restOutput.ContentType);
            }
        }

        /// <summary>
        /// Multipart layouts first have their root field defaults cleared. The edited layout is
        /// then written back only when the builder holds a RestOpenApiLayoutInfo and a response has
        /// been bound.
        /// </summary>
        protected override void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            if (sender is LayoutEditorControlWPF layoutBuilderControl)
            {
                var layoutInfo = layoutBuilderControl.ItemData as RestOpenApiLayoutInfo;

                if (layoutInfo != null)
                    ResetDefaultValueForMultiPart(layoutInfo);

                if (CanBuildMeta(layoutInfo))
                {
                    Modify(layoutInfo);
                }
            }
        }

        /// <summary>
        /// Makes a nested call to ResetDefaultValueForMultiPart return at once while a reset is in
        /// progress. The flag is cleared on both normal exit paths.
        /// </summary>
        bool IsResettingLayout;

        private void ResetDefaultValueForMultiPart(RestOpenApiLayoutInfo layoutInfo)
        {
            if (IsResettingLayout) return;
            IsResettingLayout = true;
            if (ApiContentTypeChecker.IsMultipartContentType(layoutInfo.ContentType))
            {
                // A result of -1 means the layout has no referenced record named "root", so the
                // defaults are left unchanged.
                int rootIndex = layoutInfo.Layout.GetReferencedIndex("root");

                if (rootIndex == -1)
                {
                    IsResettingLayout = false;
                    return;
                }

                // Clears DefaultValue on every field of the root record.
                layoutInfo.Layout.GetReferencedAt(rootIndex).GetAllFields().ForEach(rf => (rf as RecordField).DefaultValue = null);
            }
            IsResettingLayout = false;
        }


        private void Modify(RestOpenApiLayoutInfo layoutInfo)
        {
            // Output and body are set to the same layout object, so renaming it to "Body" also
            // renames OutputLayout. BuildOutputLayout runs only once both properties point at the
            // edited layout.
            _RestResponse.OutputLayout = layoutInfo.Layout;
            _RestResponse.BodyLayout = layoutInfo.Layout;
            _RestResponse.BodyLayout.Name = "Body";
            _RestResponse.BuildOutputLayout();
        }

        private bool CanBuildMeta(RestOpenApiLayoutInfo layoutInfo)
        {
            return layoutInfo != null && _RestResponse != null;
        }

        /// <summary>
        /// Called after a default layout has been generated. It rebuilds the output layout and
        /// hands the builder a fresh layout info object.
        /// </summary>
        private void RefreshLayout()
        {
            var dataFlowItemRestOutput = Action as DataflowItemDataRestResponse;
            if (!(Action is IHasLayout itemData))
                return;

            itemData = SetOutput(itemData, dataFlowItemRestOutput);

            SetItemData(itemData, dataFlowItemRestOutput);
        }

        /// <summary>
        /// When restOutput is null, itemData is returned unchanged. Otherwise it is replaced by a
        /// factory layout info whose Layout and Name come from the rebuilt OutputLayout.
        /// </summary>
        private static IHasLayout SetOutput(IHasLayout itemData, DataflowItemDataRestResponse restOutput)
        {
            if (restOutput != null)
            {
                restOutput.BuildOutputLayout();
                itemData = GetOpenApiLayout(restOutput);
                itemData.Layout = restOutput.OutputLayout;
                itemData.Name = restOutput.OutputLayout.Name;
            }

            return itemData;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            var dataFlowItemRestOutput = Action as DataflowItemDataRestResponse;
            if (!(Action is IHasLayout itemData))
                return;

            itemData = InitializeOutput(itemData, dataFlowItemRestOutput);

            SetItemData(itemData, dataFlowItemRestOutput);
        }

        /// <summary>
        /// The order matters: the response is stored and the events are wired before the layout
        /// info is requested. When restOutput is null, the caller's itemData comes back untouched
        /// and _RestResponse keeps its old value.
        /// </summary>
        public IHasLayout InitializeOutput(IHasLayout itemData, DataflowItemDataRestResponse restOutput)
        {
            if (restOutput != null)
            {
                _RestResponse = restOutput;
                SetLayoutProperties();

                LayoutBuilderControl.IsOutputLayout = false;
                InitializeEvents();

                itemData = GetOpenApiLayout(restOutput);
            }

            return itemData;
        }

        public void SetItemData(IHasLayout itemData, DataflowItemDataRestResponse restOutput)
        {
            // ShowTree is read for both settings, so the tree toggle command and the tree's
            // visibility both follow the content type.
            LayoutBuilderControl.ShowTreeVisibilityCommand = ShowTree;
            LayoutBuilderControl.TreeVisible = ShowTree;
            LayoutBuilderControl.ItemData = itemData;
        }

        /// <summary>
        /// Builds a new popup menu named _GridMenuName holding a clone of each command link from
        /// the grid's own menu, and registers it with the IDE bar manager.
        /// </summary>
        protected override PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
        {
            var dataFlowGridMenu = dataGridView.GetPopupMenu();
            var gridMenu = PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);

            foreach (var item in dataFlowGridMenu.CommandLinks)
            {
                gridMenu.CommandLinks.Add(item.Clone());
            }

            IdeManager.Instance.BarManager.PopupMenus.Add(gridMenu);

            return gridMenu;
        }

        #region Build Methods
        protected void Build(DataflowItemDataRestResponse RestOutput)
        {
            // Parses ResponseText as JSON into meta rooted at "Body", wraps the result as the body
            // layout, and then rebuilds the output layout from it.
            var meta = new JsonTextMetaBuilder(RestOutput.ResponseText, "Body", false,false).Build();
            RestOutput.BodyLayout = new RecordLayout(meta);
            RestOutput.BuildOutputLayout();
        }

        #endregion

        #region Menu Commands
        /// <summary>
        /// Only InputSampleText and DefaultLayout are handled; any other option shows an error. The
        /// work is synchronous, so a completed task is returned.
        /// </summary>
        private Task CommandsHandler(LayoutGenerateOption layoutGenerateOption)
        {
            switch (layoutGenerateOption)
            {
                case LayoutGenerateOption.InputSampleText:
                    GenerateUsingSample();
                    break;
                case LayoutGenerateOption.DefaultLayout:
                    GenerateDefaultLayout();
                    break;
                default:
                    InfoBoxWPF.ShowError(Strings.NoImplementationGiven);
                    break;
            }

            return Task.CompletedTask;
        }

        private void GenerateUsingSample()
        {
            // Opens the text builder in JSON mode, prefilled with the current ResponseText. A null
            // or empty result leaves the layout as it is.
            var sampleText = LayoutTextBuilderWPF.GenerateText(RestFormatType.Json, true, _RestResponse.ResponseText);

            if (string.IsNullOrEmpty(sampleText))
                return;

            GenerateLayoutWithText(sampleText);
        }

        private void GenerateDefaultLayout()
        {
            // Turns off UseBodyText and generates the layout from a fixed sample text.
            // RefreshLayout then pushes the rebuilt output layout into the builder.
            LayoutBuilderControl.Visibility = Visibility.Visible;
            _RestResponse.UseBodyText = false;
            GenerateLayoutWithText(RestConstants.STR_DefaultErrorLayoutSample);
            RefreshLayout();
        }

        private void GenerateLayoutWithText(string text)
        {
            var restOutput = Action as DataflowItemDataRestResponse;
            // When Action is not a response, nothing is generated and no error is shown.
            if (restOutput is null)
            {
                return;
            }

            restOutput.ResponseText = text;
            Build(restOutput);
            InitializeEvents();
            var description = GetOpenApiLayout(restOutput);
            SetItemDataToLayoutBuilderControl(description);
        }

        private static RestOpenApiLayoutInfo GetOpenApiLayout(DataflowItemDataRestResponse restOutput)
        {
            // The null-conditional reads pass nulls to the factory when restOutput or its
            // OutputLayout is null. The returned object is then marked as supporting a default
            // layout.
            var layoutName = restOutput?.OutputLayout?.Name;
            var desc = RestOpenApiLayoutFactory.GetLayout(name: layoutName, layout: restOutput?.OutputLayout,
                contentType: restOutput?.ContentType, false);
            desc.SupportsDefaultLayout = true;
            return desc;
        }

        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Replaces the base tree heading with the heading for the output layout.
            LayoutBuilderControl.TreeHeading = Strings.TreeHeadingOutPutLayout;
        }
    }
}
