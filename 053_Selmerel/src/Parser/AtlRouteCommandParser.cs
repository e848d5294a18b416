/*
 * Parses the route command. After 'on' it reads one or more comma-separated rules of the form
 * '<condition> into <dataset>', then an optional 'default into <dataset>'. Each rule carries its
 * own destination dataset, and parsing ends at a semicolon.
 */
using System.Collections.ObjectModel;

using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlRouteCommandParser : AtlCommandParser
{
    /// <summary>
    /// A semicolon is the only terminator; it is exposed read-only through TerminatingTokens.
    /// </summary>
    private List<LexerTokenKind> _terminatingTokens = [LexerTokenKind.Semicolon];

    protected override ReadOnlyCollection<LexerTokenKind> TerminatingTokens => _terminatingTokens.AsReadOnly();

    public AtlRouteCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlRouteCommandParser(string expr) : base(expr)
    {
    }

    public AtlRouteCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));

        //build the rules based on when conditions
        var rules = ParseTokenSeparatedFunctions(() =>
            {
                var condition = ParseAtlExpression();
                Accept(IntellisenseTypes.Reserved(LexerTokenKind.Into));
                var destinationDataset = ParseDestinationDataset();
                return new AtlRouteRule(destinationDataset, condition);
            }, LexerTokenKind.Comma, minCount: 1);

        // Null when no default keyword follows the rules.
        var defaultRule = ParseIfTokenFound(
            IntellisenseTypes.Reserved(LexerTokenKind.Default), () => ParseDefaultRule());

        var route = new AtlRoute(rules, defaultRule);
        return route;
    }

    /// <summary>
    /// Called after the default keyword has been matched. The into keyword is still required before
    /// the dataset.
    /// </summary>
    private AtlDefaultRouteRule? ParseDefaultRule()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Into));
        return new AtlDefaultRouteRule
        {
            Dataset = ParseDestinationDataset()
        };
    }
}
