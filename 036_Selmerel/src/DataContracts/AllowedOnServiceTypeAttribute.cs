/*
 * Attribute holding a list of ProductType values in a public read-only field.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class AllowedOnServiceTypeAttribute(ProductType[] productTypes) : Attribute
{
    public readonly ProductType[] ProductTypes = productTypes;
}
