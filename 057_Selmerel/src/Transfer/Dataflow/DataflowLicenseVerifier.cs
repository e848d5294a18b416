/*
 * Adds licensing errors to a DataflowVerifier for one DataflowDocument. VerifyLicense reports each
 * action whose item type the current package does not license, and each database parameter with a
 * set value whose provider the host's provider manager does not license. When the license lists
 * restrictions, those that match DataProviderType names become a restricted set. A dataflow that
 * has a destination must then use one of them in a supported source or destination, or it gets a
 * single error. A missing license manager or provider manager makes the checks that depend on it
 * pass silently.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow;

public class DataflowLicenseVerifier
    {
        /// <summary>
        /// Both are fixed at construction; every check reads actions from Document and writes
        /// messages to Verifier.
        /// </summary>
        private readonly DataflowDocument Document;
        private readonly DataflowVerifier Verifier;

        public DataflowLicenseVerifier(DataflowDocument document, DataflowVerifier verifier)
        {
            Document = document;
            Verifier = verifier;
        }

        public void VerifyLicense()
        {
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                // Comparing with false means a null license manager, which makes the whole chain
                // null, never produces an error.
                if (LicenseManager?.CurrentPackage.IsItemLicensed(action.ItemData) == false)
                {
                    Verifier.AddMessage(Strings.Licensing, string.Format(Messages.ThisVersionOfLorlaviaIsNotLicensedForTypeP0.Text, action.ActionTemplateName), MessageType.Error);
                }

                if (action.ItemData is ISupportsParameters2 itemData2)
                {
                    var parameterInfo = itemData2.GetParameters();
                    foreach (var parameter in parameterInfo.Parameters)
                    {
                        var dbParameter = parameter as ParameterInfoDbInfo;
                        if (dbParameter != null)
                        {
                            object currentValue = dbParameter.GetCurrentValue();
                            // Unset connections are skipped: a null value, or a DatabaseInfo
                            // flagged IsNotSet.
                            if (currentValue != null && !(currentValue is DatabaseInfo info2 && info2.IsNotSet))
                            {
                                var provider = ((DatabaseInfo)currentValue).GetProvider();
                                if (JaldaLinContext.GetDbProviderManager(Verifier.Host)?.IsProviderLicensed(provider.ProviderType.ToString()) == false)
                                {
                                    Verifier.AddMessage(Strings.Licensing, string.Format(Messages.ThisVersionOfLorlaviaIsNotLicensedForConnectorTypeP0.Text, provider), MessageType.Error);
                                }
                            }
                        }
                    }
                }
            }
            // With no license manager the count is null and the comparison is false, so connector
            // constraints are not checked.
            if (LicenseManager?.CurrentPackage.LicensedItems.Restrictions.Count > 0)
            {
                VerifyConnectorConstraints(GetRestictedProviderTypes());
            }
        }

        /// <summary>
        /// Matching ignores case: a restriction "xyz" selects an enum member named "Xyz". Results
        /// follow Enum.GetNames order, not the order of the restrictions, which decides the type
        /// named in the error.
        /// </summary>
        private List<DataProviderType> GetRestictedProviderTypes()
        {
            List<DataProviderType> restrictedProviderTypes = new List<DataProviderType>();
            var restrictedLicensesToUpper = LicenseManager?.CurrentPackage.LicensedItems.Restrictions.ConvertAll(str => str.ToUpper());
            foreach (var item in Enum.GetNames(typeof(DataProviderType)))
            {
                if (restrictedLicensesToUpper.Contains(item.ToUpper()))
                {
                    restrictedProviderTypes.Add((DataProviderType)Enum.Parse(typeof(DataProviderType), item));
                }
            }
            return restrictedProviderTypes;
        }

        private bool SourceHasConnector(List<DataProviderType> connectorType)
        {
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                // Only three source templates are recognised by name; any other source, or a
                // provider outside the set, does not count.
                if (action.TemplateType == FlowActionTemplateType.Source && ((action.ActionTemplateName == "DatabaseSource" && connectorType.Contains(((DataflowItemDataSourceDatabase)action.ItemData).DbInfo.DataProvider)) || (action.ActionTemplateName == "SQLQuerySource" && connectorType.Contains(((DataflowItemDataSourceSqlQuery)action.ItemData).DbInfo.DataProvider)) || (action.ActionTemplateName == "DataModelSource" && connectorType.Contains(((DataflowItemDataSourceDataModelBase)action.ItemData).DbInfo.DataProvider))))
                {
                    return true;
                }
            }
            return false;
        }

        private bool DestinationsHasConnector(List<DataProviderType> connectorType)
        {
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                // Only the DatabaseDest and SQLStatementDestination templates are checked;
                // DatabaseDest reads its provider from its writer options.
                if (action.TemplateType == FlowActionTemplateType.Destination && ((action.ActionTemplateName == "DatabaseDest" && connectorType.Contains(((DataflowItemDataDestinationDatabase)action.ItemData).DbWriterOptions.DbInfo.DataProvider)) || (action.ActionTemplateName == "SQLStatementDestination" && connectorType.Contains(((DataflowItemDataDestinationSqlQuery)action.ItemData).DbInfo.DataProvider))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty restricted set, or a dataflow with no destination action, adds nothing. The two
        /// flags always change together, so the error appears only when neither a recognised source
        /// nor a recognised destination uses a restricted provider.
        /// </summary>
        private void VerifyConnectorConstraints(List<DataProviderType> connectorType)
        {
            if (connectorType == null || connectorType.Count == 0)
            {
                return;
            }
            bool allSourcesBelongToConnectorType = true;
            bool allDestinationsBelongToConnectorType = true;
            if (PartialDataFlow())
            {
                return;
            }
            if (!SourceHasConnector(connectorType) && !DestinationsHasConnector(connectorType))
            {
                allSourcesBelongToConnectorType = false;
                allDestinationsBelongToConnectorType = false;
            }
            if (!allSourcesBelongToConnectorType && !allDestinationsBelongToConnectorType)
            {
                AddErrorMessage(connectorType[0]);
            }
        }

        /// <summary>
        /// Returns true when no action is a destination; such a dataflow is exempt from the
        /// connector constraint.
        /// </summary>
        private bool PartialDataFlow()
        {
            bool destinationAction = false;
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                if (action.TemplateType == FlowActionTemplateType.Destination)
                {
                    destinationAction = true;
                }
            }
            return !destinationAction;
        }

        private void AddErrorMessage(DataProviderType provider)
        {
            // The same provider name fills all three placeholders of the message.
            Verifier.AddMessage(Strings.Licensing, string.Format(Messages.ThisVersionOfLorlaviaIsLicensedForP0UseOnly_YourDataflowMustHaveEitherAllP1SourcesOrAllP2Destinations.Text,
                provider.ToString(), provider.ToString(), provider.ToString()), MessageType.Error);
        }

        /// <summary>
        /// Looked up from the verifier's host on every access, and null when the verifier is null.
        /// </summary>
        private ILicenseManager LicenseManager => JaldaLinContext.GetLicenseManager(Verifier?.Host);
    }
