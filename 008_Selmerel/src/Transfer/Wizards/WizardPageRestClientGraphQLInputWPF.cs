/*
 * Checks the GraphQL input page before a forward move. When the item's input content type is
 * GraphQL, the query must be non-empty, must parse without syntax errors, and must be accepted by
 * the parent editor control before the inherited checks are consulted. For any other content type,
 * or for item data of another type, only the inherited checks apply.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using GraphQLParser.Exceptions;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "GraphQL Input Query", Tooltip = "GraphQL Input Query")]
    public class WizardPageRestClientGraphQLInputWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(RestClientGraphQLParentControlWPF);

        public override bool CanMoveNext => AreRequiredFieldsComplete();

        private bool AreRequiredFieldsComplete()
        {
            var itemData = ItemData as DataflowItemDataRestOpenApi;

            if (itemData == null || !ApiContentTypeChecker.IsGraphQLContentType(itemData.InputContentType))
                return base.CanMoveNext;

            // The GraphQL checks run before base.CanMoveNext, so their validation messages can
            // appear even when the base check would fail.
            return ShouldMoveNext() && base.CanMoveNext;
        }

        private bool ShouldMoveNext()
        {
            var itemData = ItemData as DataflowItemDataRestOpenApi;
            return itemData != null && VerifyGraphQLQuery(itemData.GraphQLQuery);
        }

        private bool VerifyGraphQLQuery(string graphQlQuery)
        {
            if (!string.IsNullOrEmpty(graphQlQuery))
                return ParseQuery(graphQlQuery);

            InfoBoxWPF.ShowValidation(Messages.NoGraphQLQueryWasProvided.Text);
            return false;
        }

        private bool ParseQuery(string graphQlQuery)
        {
            try
            {
                // The parse result is thrown away; the call only serves to raise
                // GraphQLSyntaxErrorException for malformed text, and that exception's message is
                // shown below.
                GraphQLParser.Parser.Parse(graphQlQuery);

                var parentControl = editorControl as RestClientGraphQLParentControlWPF;
                return parentControl.OkToProceedNext();
            }
            catch (GraphQLSyntaxErrorException  e)
            {
                InfoBoxWPF.ShowValidation(e.Message);
            }

            return false;
        }
    }
}
