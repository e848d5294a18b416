/*
 * Describes a REST client call with an optional request-body layout, expected responses, parameter
 * properties and header names. It also declares the steps that build parameters and the input and
 * output layouts.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

public interface IRestClientLayout : IRestLayout, IRestProperties, INamed
{
    /// <summary>
    /// Additional layout to specify request body (if any)
    /// </summary>
    BaseLayout? RequestLayout { get; set; }

    List<RestResponse> RestApiResponses { get; set; }

    RestParameterPropertiesList RestParameters { get; set; }

    string[] HeaderNames { get; set; }

    void BuildAndSetParameters();
    void ParseResourceParameters();

    /// <summary>
    /// Both build methods set forceRebuild to true when they are called without an argument.
    /// </summary>
    void BuildInputLayout(bool forceRebuild = true);
    void BuildOutputLayout(bool forceRebuild = true);
}
