/*
 * Wizard page for editing the parameters of REST dataflow items in a layout editor grid.
 * OnActionChanged sets up the editor for the item type (its heading, the OpenApi hint label and
 * the popup menu handler) and binds the item last. Each move back or next first copies the
 * selected layout's fields into the item's parameter list, or into the shared API connection's
 * parameters. If that copy throws, the move is refused. The grid popup menu joins the grid's own
 * commands with tree commands and is built once per page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Parameters",
        Tooltip = "Parameters Properties")]
    public class WizardPageRestParameters : WizardPageBase
    {
        /// <summary>
        /// Name of the grid popup menu, shared with other pages. Each page builds its menu once and
        /// keeps it in _gridMenu; it is registered with the IDE bar manager only if the name is free.
        /// </summary>
        const string _GridMenuName = "FunctionLayoutGridPopupMenu";
        /// <summary>
        /// Built the first time a popup is requested and then reused for every later request.
        /// </summary>
        private PopupMenuBase _gridMenu;
        private Label labelHint;
        protected LayoutEditorControl MetaObjectBuilderControl;

        public WizardPageRestParameters()
        {
            InitializeComponent();
            // The hint label starts hidden and undocked, and the editor fills the page.
            // AdjustUIForHintLabel changes this to the label-above layout, but only for OpenApi
            // items.
            labelHint.Visible = false;
            labelHint.Dock = DockStyle.None;
            MetaObjectBuilderControl.Dock = DockStyle.Fill;
            MetaObjectBuilderControl.IsRestOpenApi = true;
        }

        /// <summary>
        /// Both moves write the grid back into ItemData first. If UpdateItemData returns false, for
        /// example after an exception, the user stays on this page.
        /// </summary>
        public override bool CanMoveBack => base.CanMoveBack && UpdateItemData();

        public override bool CanMoveNext => base.CanMoveNext && UpdateItemData();

        protected override void OnActionChanged()
        {
            var itemData = ItemData as IHasLayout;
            // This is set before the null check, so the flag is reset to false even when ItemData
            // provides no layout.
            MetaObjectBuilderControl.IsRestOpenApi = itemData is DataflowItemDataRestOpenApi;
            if (itemData == null)
                return;
            
            if (itemData is DataflowItemDataRestOpenApi dataflowOpenApi)
            {
                MetaObjectBuilderControl.GroupboxHeading = Localization.Localizable.Messages.GroupboxHeadingDataflowItemDataRestOpenApiOverrideTrue.Text;
                MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = true;
                // Parses the item's resource parameters before the editor is bound at the end of
                // this method.
                dataflowOpenApi.ParseResourceParameters();
                AdjustUIForHintLabel();
            }
            else if (itemData is DataflowItemDataSharedRestApiConnection)
                MetaObjectBuilderControl.GroupboxHeading = Localization.Localizable.Messages.GroupboxHeadingSharedConnection.Text;

            // This chain runs after the one above, so any heading set here replaces the earlier
            // one. For an OpenApi item the heading ends up as GroupboxHeadingOpenApi. The types
            // are tested in this order, so the first match decides.
            if (itemData is DataflowItemDataSharedRestEndPointConnection)
                MetaObjectBuilderControl.GroupboxHeading = Localization.Localizable.Messages.GroupboxHeadingSharedEndpointConnection.Text;
            else if (itemData is DataflowItemDataRestOpenApi)
                MetaObjectBuilderControl.GroupboxHeading = Localization.Localizable.Messages.GroupboxHeadingOpenApi.Text;
            else if (itemData is DataflowItemDataRest)
                MetaObjectBuilderControl.GroupboxHeading = Localization.Localizable.Messages.GroupboxHeadingLegacyRest.Text;

            // Removing the handler before adding it keeps exactly one subscription, however many
            // times the action changes.
            MetaObjectBuilderControl.PopupMenuRequested -= MetaObjectBuilderControl_PopupMenuRequested;
            MetaObjectBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;
            MetaObjectBuilderControl.IsReadOnlyMode = false;
            MetaObjectBuilderControl.ShowTreeVisibilityCommand = itemData.SupportsTreeLayout;
            MetaObjectBuilderControl.TreeVisible = itemData.SupportsTreeLayout;
            // The item is assigned only after the read-only, tree and heading settings have been
            // made.
            MetaObjectBuilderControl.ItemData = itemData;
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            var links = new List<BarCommandLink>();

            var builder = new MetaObjectTreeToolbarBuilder { MetaObjectBuilderControl = MetaObjectBuilderControl };
            // A new builder is created on every call, tied to this page's layout editor.
            var commands = builder.BuildCommands(false, true, false);
            links.AddRange(commands);

            return links;
        }

        private bool UpdateItemData()
        {
            try
            {
                // For OpenApi items the result of UpdateRestApiData is returned. Shared API
                // connection items are updated and then fall through to true. Any other item type
                // passes through unchanged.
                if (ItemData is DataflowItemDataRestOpenApi)
                    return UpdateRestApiData();
                else if (ItemData is DataflowItemDataSharedRestApiConnection)
                    UpdateApiConnectionData();
            }
            catch (Exception e)
            {
                // Any exception raised while copying is shown to the user and blocks the move.
                InfoBox.ShowError(e);
                return false;
            }
            return true;
        }

        private bool UpdateRestApiData()
        {
            // With no selected layout, the item's parameters are left as they are and the move is
            // allowed.
            if (MetaObjectBuilderControl.SelectedLayout == null)
                return true;

            var dataflowData = ItemData as DataflowItemDataRestOpenApi;
            // The list is rebuilt from scratch, so parameter order follows field order and deleted
            // rows are dropped.
            dataflowData.RestParameters.Clear();

            foreach (var field in MetaObjectBuilderControl.SelectedLayout.Fields)
            {
                // A field with no location defaults to Url, and the default is also written back
                // onto the field. For example, a new row with location None ends up as Url in both
                // the grid field and the stored parameter.
                if (field != null && field.ParameterType == RestParameterLocationType.None)
                    field.ParameterType = RestParameterLocationType.Url;

                dataflowData.RestParameters.Add(new RestParameterProperties
                {
                    Name = field.Name,
                    DataType = field.DataType,
                    ParameterType = field.ParameterType,
                    Value = field.DefaultValue,
                    IsSharedConnectionParameter = field.IsSharedConnectionParameter,
                    OverrideInheritedParameter = field.OverrideInheritedParameter,
                    PaginationFieldType = field.PaginationFieldType,
                });
            }

            // Parsed again so that the parsed state reflects the rebuilt list.
            dataflowData.ParseResourceParameters();

            return true;
        }

        private void UpdateApiConnectionData()
        {
            if (MetaObjectBuilderControl.SelectedLayout != null)
            {
                if (ItemData is DataflowItemDataSharedRestApiConnection apiData)
                {
                    var restParameters = apiData.ApiConnectInfo.Parameters;

                    restParameters.Clear();

                    foreach (var recordField in MetaObjectBuilderControl.SelectedLayout.Fields)
                    {
                        // Unlike the OpenApi copy, this one keeps ParameterType exactly as
                        // entered. It does not copy the shared connection or override flags.
                        restParameters.Add(new RestParameterProperties
                        {
                            Name = recordField.Name,
                            DataType = recordField.DataType,
                            ParameterType = recordField.ParameterType,
                            Value = recordField.DefaultValue,
                            PaginationFieldType = recordField.PaginationFieldType,
                        });
                    }
                }
            }
        }
        private void AdjustUIForHintLabel()
        {
            labelHint.Dock = DockStyle.Top;
            labelHint.Text = "  Inherited parameters are defined in REST Connection.";
            labelHint.Visible = true;
            labelHint.Padding = new Padding(5);
            // The editor is undocked and placed at y 24, below the top-docked label. It is
            // anchored on all four sides so it still stretches with the page.
            MetaObjectBuilderControl.Dock = DockStyle.None;

            MetaObjectBuilderControl.Location = new System.Drawing.Point(0, 24);
            MetaObjectBuilderControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

        }
        private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            var dataGridView = sender as SelmerelDataGridView;
            // The menu is built from the first grid that asks, then shown for that request and
            // every later one.
            if (_gridMenu == null)
            {
                BuildMenu(dataGridView);
            }
            _gridMenu.Show(dataGridView);
        }

        private void BuildMenu(SelmerelDataGridView dataGridView)
        {
            // Each link from the grid's own popup menu is cloned into a new menu. The tree
            // commands are then appended after them.
            var originMenu = dataGridView.GetPopupMenu();
            var popUpMenu = new PopupMenuBase(_GridMenuName, IdeManager.Instance);

            foreach (BarCommandLink menuLink in originMenu.CommandLinks)
            {
                popUpMenu.CommandLinks.Add(menuLink.Clone());
            }

            var builder = new MetaObjectTreeToolbarBuilder { MetaObjectBuilderControl = MetaObjectBuilderControl };
            var newCommands = builder.BuildCommands(false, false, false);

            if (newCommands != null && newCommands.Count > 0)
            {
                popUpMenu.CommandLinks.AddRange(newCommands.ToArray());
            }

            _gridMenu = popUpMenu;
            // Even when the name is already taken and this menu is not registered, it is still the
            // one shown from _gridMenu.
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_GridMenuName))
                IdeManager.Instance.BarManager.PopupMenus.Add(popUpMenu);
        }

        private void InitializeComponent()
        {
            MetaObjectBuilderControl = new LayoutEditorControl();
            labelHint = new Label();
            SuspendLayout();
            // 
            // MetaObjectBuilderControl
            // 
            MetaObjectBuilderControl.AllowSkinning = true;
            MetaObjectBuilderControl.AllowUserToAddRows = true;
            MetaObjectBuilderControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MetaObjectBuilderControl.ApplyControlFormatting = false;
            MetaObjectBuilderControl.AutoScroll = true;
            MetaObjectBuilderControl.BackColor = System.Drawing.SystemColors.Window;
            MetaObjectBuilderControl.Commands = null;
            MetaObjectBuilderControl.DesignerContext = null;
            MetaObjectBuilderControl.GroupboxHeading = "Object Layout";
            MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = false;
            MetaObjectBuilderControl.IsReadOnlyMode = false;
            MetaObjectBuilderControl.ItemData = null;
            MetaObjectBuilderControl.Location = new System.Drawing.Point(0, 24);
            MetaObjectBuilderControl.Margin = new Padding(4);
            MetaObjectBuilderControl.Name = "MetaObjectBuilderControl";
            MetaObjectBuilderControl.SetFieldLengthType = false;
            MetaObjectBuilderControl.ShowTreeVisibilityCommand = false;
            MetaObjectBuilderControl.Size = new System.Drawing.Size(529, 302);
            MetaObjectBuilderControl.SkipSort = false;
            MetaObjectBuilderControl.TabIndex = 0;
            MetaObjectBuilderControl.Title = null;
            MetaObjectBuilderControl.TreeHeading = "";
            MetaObjectBuilderControl.TreeVisible = true;
            //
            // labelHint
            //
            labelHint.AutoEllipsis = true;
            labelHint.BackColor = System.Drawing.SystemColors.Window;
            labelHint.Dock = DockStyle.Top;
            labelHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0);
            labelHint.ForeColor = System.Drawing.SystemColors.GrayText;
            labelHint.Location = new System.Drawing.Point(0, 0);
            labelHint.Name = "labelHint";
            labelHint.Size = new System.Drawing.Size(529, 25);
            labelHint.TabIndex = 41;
            labelHint.Text = "Inherited parameters are defined in REST Connection.";
            // 
            // WizardPageRestParameters
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(labelHint);
            Controls.Add(MetaObjectBuilderControl);
            Name = "WizardPageRestParameters";
            Size = new System.Drawing.Size(529, 331);
            ResumeLayout(false);
        }
    }
}
