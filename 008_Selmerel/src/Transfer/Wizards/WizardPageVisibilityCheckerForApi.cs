/*
 * Decides whether the REST, API and loop layout wizard pages are shown for one flow item.
 * IsPageVisible matches the page type against a fixed set of page classes and applies a rule based
 * on the item data given at construction. Any other page type keeps the base visibility passed in.
 * Most rules cast the item data to a specific REST type and throw InvalidCastException for an item
 * of another type.
 */
using System;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.Wizards;

public partial class WizardPageVisibilityCheckerForApi
{
    private readonly FlowItemDataBase _itemData;

    public WizardPageVisibilityCheckerForApi(FlowItemDataBase itemData)
    {
        _itemData = itemData;
    }

    /// <summary>
    /// Comparisons use ==, so a subclass such as WizardPageRScriptOutputLayoutWPF does not match
    /// WizardPageLayoutEditorWPF and falls through to baseIsPageVisible.
    /// </summary>
    public bool IsPageVisible(Type type, bool baseIsPageVisible)
    {
        if (type == typeof(WizardPageRestApiInputLayoutWPF))
        {
            return RestApiInputLayoutVisible();
        }

        if (type == typeof(WizardPageRestRequestInputLayoutWPF))
        {
            return RestRequestInputLayoutVisible();
        }

        if (type == typeof(WizardPageRestApiPaginationWPF))
        {
            return RestApiPaginationVisible();
        }

        if (type == typeof(WizardPageEditRestOpenApiWPF))
        {
            return EditRestOpenApiVisible();
        }

        if (type == typeof(WizardPageRestResponseOutputLayoutWPF))
        {
            return RestResponseOutputLayoutVisible();
        }

        if (type == typeof(WizardPageRestClientGraphQLInputWPF))
        {
            return RestClientGraphQLInputVisible();
        }

        if (type == typeof(WizardPageRestApiRawContentWPF))
        {
            return IsRawContentType();
        }

        if (type == typeof(WizardPageLayoutEditorWPF))
        {
            return LoopLayoutVisible();
        }

        return baseIsPageVisible;
    }

    /// <summary>
    /// Non-loop items always show the layout page; a loop item hides it only when its loop source
    /// is AiLoopSourceType.Children.
    /// </summary>
    private bool LoopLayoutVisible()
    {
        if (_itemData is not AiFlowItemDataLoop loopFlowItemData)
        {
            return true;
        }

        return loopFlowItemData.LoopSourceType != AiLoopSourceType.Children;
    }

    /// <summary>
    /// Shown only for a non-GET method with a GraphQL input content type; a GET request hides it
    /// whatever its content type.
    /// </summary>
    private bool RestClientGraphQLInputVisible()
    {
        return !IsGetRestMethod() && IsGraphQLContentType();
    }

    private bool IsGraphQLContentType()
    {
        return ApiContentTypeChecker.IsGraphQLContentType(((DataflowItemDataRestOpenApi)_itemData).InputContentType);
    }

    private bool IsGetRestMethod()
    {
        var restClient = (DataflowItemDataRestOpenApi)_itemData;
        return restClient.RestMethod == RestMethod.Get;
    }

    private bool IsRawContentType()
    {
        return ApiContentTypeChecker.IsRawContentType(((DataflowItemDataRestOpenApi)_itemData).InputContentType);
    }

    /// <summary>
    /// Example: a POST whose content type the checker does not report as raw shows the input
    /// layout. A GET request hides it, and so does a raw request, which shows the raw content page
    /// instead.
    /// </summary>
    private bool RestApiInputLayoutVisible()
    {
        return !IsGetRestMethod() && !IsRawContentType();
    }

    private bool EditRestOpenApiVisible()
    {
        return _itemData is DataflowItemDataRestOpenApi;
    }

    private bool RestRequestInputLayoutVisible()
    {
        return ((DataflowItemDataRestRequest)_itemData).HasRequestBody;
    }

    private bool RestApiPaginationVisible()
    {
        var restClient = (DataflowItemDataRestOpenApi)_itemData;
        return restClient.RestMethod.SupportsPagination();
    }

    /// <summary>
    /// The response layout is hidden when the response uses body text.
    /// </summary>
    private bool RestResponseOutputLayoutVisible()
    {
        return !((DataflowItemDataRestResponse)_itemData).UseBodyText;
    }

}
