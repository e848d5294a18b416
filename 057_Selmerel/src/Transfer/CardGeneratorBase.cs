/*
 * Builds a dashboard card flagged as a deployed plot, and gives derived generators the REST
 * parameter list for its endpoint and the name of the current server.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

internal class CardGeneratorBase
{
    public CardGeneratorBase()
    {
        Card = new VisualizationDashboard.Card
        {
            IsDeployedPlot = true
        };
    }

    public VisualizationDashboard.Card Card { get; }

    /// <summary>
    /// Returns a new list on each call. The where-clause parameter comes first and is sent as a
    /// string in the message body. The Boolean query-string parameter named Hide comes second.
    /// </summary>
    protected RestParameterPropertiesList Parameters()
    {
        RestParameterPropertiesList param = new RestParameterPropertiesList();

        param.Add(GetWhereClauseParam());
        param.Add(GetLoggingHeader());

        return param;
    }

    private static RestParameterProperties GetLoggingHeader()
    {
        return new RestParameterProperties()
        {
            Name = "Hide",
            ParameterType = RestParameterLocationType.QueryString,
            DataType = DataType.Boolean
        };
    }

    private static RestParameterProperties GetWhereClauseParam()
    {
        // The name joins the database-source prefix to the WhereClause member name of the database
        // data-source item, so it follows any rename of that member.
        return new RestParameterProperties()
        {
            Name = FlowTemplates.DatabaseSource.Prefix + nameof(Selmerel.Transfer.Dataflow.DataflowItemDataSourceDatabase.WhereClause),
            ParameterType = RestParameterLocationType.MessageBody,
            DataType = DataType.String
        };
    }

    protected string GetHostName()
    {
        return JaldaLinContext.Client.Servers.Current.Name;
    }
}
