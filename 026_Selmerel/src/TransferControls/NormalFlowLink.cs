using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Selmerel.Core;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A link class to be used for DataFlows specialized rendering for different connector types
    /// </summary>
    public class NormalFlowLink : FlowLink
    {
        private readonly Color _ErrorSinkColor = Color.Orange;
        private readonly Color _UnconditionalColor = Color.Navy;

        /// <summary>
        /// the Normal links default color - used when the link is not conditional 
        /// </summary>
        public override Color NormalColor
        {
            get
            {
                // Reading the colour also switches the pen to dashed for input and output links,
                // so the dash follows the connector's type whenever the colour is next read.
                if (Connector != null)
                {
                    if (Connector.LinkType == FlowDocumentLinkType.InputLink || Connector.LinkType == FlowDocumentLinkType.OutputLink)
                    {
                        Pen.DashStyle = DashStyle.Dash;
                    }
                }

                // Error-sink and unconditional links always get their fixed colour. A value given
                // to the setter shows only for other types, or when there is no connector.
                if (Connector != null && Connector.LinkType == FlowDocumentLinkType.ErrorSinkLink)
                {
                    return _ErrorSinkColor;                    
                }

                if (Connector != null && Connector.LinkType == FlowDocumentLinkType.Unconditional)
                {
                    return _UnconditionalColor;
                }
                return base.NormalColor;
            }
            set
            {
                base.NormalColor = value;
            }
        }

        /// <summary>
        /// Gets a list of commands that are specific to the current context. Base overrides to add change link type commands.
        /// </summary>
        /// <returns></returns>
        public override List<ICommand> GetContextSpecificCommands()
        {
            List<ICommand> list = base.GetContextSpecificCommands();

            // The change-type command offers these two fixed sub-commands, not every value of
            // the enum.
            FlowLinkCommandChangeLinkType cmdChangeLinkType = new FlowLinkCommandChangeLinkType();
            Array values = Enum.GetValues(typeof(FlowDocumentLinkType));
            cmdChangeLinkType.SubCommands.Add(new FlowLinkCommandChangeLinkTypeItem(FlowDocumentLinkType.Unconditional));
            cmdChangeLinkType.SubCommands.Add(new FlowLinkCommandChangeLinkTypeItem(FlowDocumentLinkType.ErrorSinkLink));

            list.Add(cmdChangeLinkType);

            return list;
        }

    }
}
