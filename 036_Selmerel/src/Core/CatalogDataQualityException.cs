/*
 * Exception types for catalog data-quality rules. A base type takes any message, and two
 * subclasses with no arguments take their message from localized text, one for a missing rule and
 * one for a rule that already exists.
 */
using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public class CatalogDataQualityException : Exception
{
    public CatalogDataQualityException(string message) : base(message)
    {
    }
}

public class DataQualityRuleNotFoundException : CatalogDataQualityException
{
    public DataQualityRuleNotFoundException() : base(GetMessage())
    {

    }

    static string GetMessage() => Messages.DataQualityRuleNotFound.Text;
}

public class DataQualityRuleAlreadyExistsException : CatalogDataQualityException
{
    public DataQualityRuleAlreadyExistsException() : base(GetMessage())
    {

    }

    static string GetMessage() => Messages.DataQualityRuleAlreadyExists.Text;
}
