/*
 * General record layout page that edits Setting.Destination through a RecordLayoutFieldsEditor.
 * Its toolbar holds refresh, which starts a group, then the layout builder command, then a stop
 * command only when the relevant side is a FileLayout, then move up and move down. Build-from-spec
 * and build-from-data-flow commands are offered to the builder. A layout built from spec info
 * replaces the destination.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class WizardPageRecordLayout : WizardPageLayout
    {
        public WizardPageRecordLayout()
        {
            FieldsEditor = new RecordLayoutFieldsEditor();
        }

        protected override void OnSettingChanged()
        {
            FieldsEditor.CurrentInstance = Setting.Destination;

            // A null destination is tolerated here: the editor then gets null and no build is
            // flagged.
            if (Setting.Destination != null && Setting.Destination.Fields.Count == 0)
            {
                IsLayoutBuildNeeded = true;
            }
            
            base.OnSettingChanged();
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            List<BarCommandLink> retval = new List<BarCommandLink>();

            BarCommandLink refreshCommand = CreateLayoutCommand(typeof(RefreshLayoutCommand));
            refreshCommand.BeginAGroup = true;
            retval.Add(refreshCommand);

            // A page implementing ISourceLayoutPage checks Setting.Source for the stop command;
            // any other page checks Setting.Destination.
            if (this is ISourceLayoutPage)
            {
                retval.Add(CreateLayoutBuilderCommand());

                if (Setting.Source is FileLayout)
                {
                    retval.Add(CreateLayoutCommand(typeof(StopLayoutBuilding)));
                }
            }
            else
            {
                retval.Add(CreateLayoutBuilderCommand());

                if (Setting.Destination is FileLayout)
                {
                    retval.Add(CreateLayoutCommand(typeof(StopLayoutBuilding)));
                }
            }

            retval.Add(CreateLayoutCommand(typeof(MoveFieldUpCommand)));
            retval.Add(CreateLayoutCommand(typeof(MoveFieldDownCommand)));

            return retval;
        }

        /// <summary>
        /// Adds the build-from-spec and build-from-data-flow commands to the links the base page
        /// passes in.
        /// </summary>
        protected override void AddLayoutBuilderCommands(BarCommandLinkCollection links)
        {
            ToolBarBuilderBase builder = new ToolBarBuilderBase();
            builder.AddLink(links, CreateLayoutCommand(typeof(BuildLayoutFromSpecCommand)));
            builder.AddLink(links, CreateLayoutCommand(typeof(BuildLayoutFromDataFlowCommand)));
        }

        protected override void CreateLayoutUsingLayoutSpecInfo(LayoutSpecInfo layoutSpecInfo, DesignerContext context)
        {
            try
            {
                var layoutBuilder = new RecordLayoutBuilderFromSpec(layoutSpecInfo);
                RecordLayout layout = (RecordLayout)layoutBuilder.Build(context);
                Setting.Destination = layout;
            }
            catch (TransferException exception)
            {
                // A TransferException is shown and leaves Setting.Destination unchanged.
                InfoBox.ShowError(exception);
            }
        }
    }
}
