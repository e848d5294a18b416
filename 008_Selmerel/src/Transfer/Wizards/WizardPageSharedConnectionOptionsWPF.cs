/*
 * Shared connection options page. Once the base check passes, it saves the chosen database
 * connection as the last import connection, the default connection and an MRU entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.BaseControls.Common;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Shared Connection Options", Tooltip = "Shared Connection Options")]
    public class WizardPageSharedConnectionOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SharedConnectionOptionsControlWPF);

        /// <summary>
        /// Null when ItemData is not a DataflowItemDataSharedConnection.
        /// </summary>
        private DataflowItemDataSharedConnection CurrentInstance => (ItemData as DataflowItemDataSharedConnection);
        public override bool CanMoveNext
        {
            get
            {
                // Nothing is recorded when the base page refuses.
                if (!base.CanMoveNext)
                    return false;

                // hasDbInfo and CurrentInstance are the same ItemData seen through two types.
                IHasDbInfo hasDbInfo = ItemData as IHasDbInfo;

                if (hasDbInfo != null)
                {
                    // The provider filter is narrowed to a single entry: the provider currently
                    // selected.
                    CurrentInstance.DbInfo.providerFilter = new List<DataProviderType>() { CurrentInstance.DbInfo.DataProvider };
                    // The DbInfo is written back through the IHasDbInfo setter before it is
                    // recorded.
                    hasDbInfo.DbInfo = CurrentInstance.DbInfo;
                    // The same connection is stored three times in this order: last import,
                    // default, MRU.
                    DefaultManager.SetLastImportConnection(hasDbInfo.DbInfo);
                    DefaultManager.SetDefaultDbInfo(hasDbInfo.DbInfo);
                    DefaultManager.SaveDataSourceToMru(hasDbInfo.DbInfo);

                }
                // Returns true whenever the base check passes, whether or not ItemData carries
                // DbInfo.
                return true;
            }
        }
    }
}
