using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum qooi_pricingerrorcode
{
  [EnumMember] None = 0,
  [EnumMember] DetailError = 1,
  [EnumMember] MissingPriceLevel = 2,
  [EnumMember] InactivePriceLevel = 3,
  [EnumMember] MissingQuantity = 4,
  [EnumMember] MissingUnitPrice = 5,
  [EnumMember] MissingProduct = 6,
  [EnumMember] InvalidProduct = 7,
  [EnumMember] MissingPricingCode = 8,
  [EnumMember] InvalidPricingCode = 9,
  [EnumMember] MissingUOM = 10,
  [EnumMember] ProductNotInPriceLevel = 11,
  [EnumMember] MissingPriceLevelAmount = 12,
  [EnumMember] MissingPriceLevelPercentage = 13,
  [EnumMember] MissingPrice = 14,
  [EnumMember] MissingCurrentCost = 15,
  [EnumMember] MissingStandardCost = 16,
  [EnumMember] InvalidPriceLevelAmount = 17,
  [EnumMember] InvalidPriceLevelPercentage = 18,
  [EnumMember] InvalidPrice = 19,
  [EnumMember] InvalidCurrentCost = 20,
  [EnumMember] InvalidStandardCost = 21,
  [EnumMember] InvalidRoundingPolicy = 22,
  [EnumMember] InvalidRoundingOption = 23,
  [EnumMember] InvalidRoundingAmount = 24,
  [EnumMember] PriceCalculationError = 25,
  [EnumMember] InvalidDiscountType = 26,
  [EnumMember] DiscountTypeInvalidState = 27,
  [EnumMember] InvalidDiscount = 28,
  [EnumMember] InvalidQuantity = 29,
  [EnumMember] InvalidPricingPrecision = 30,
  [EnumMember] MissingProductDefaultUOM = 31,
  [EnumMember] MissingProductUOMSchedule = 32,
  [EnumMember] InactiveDiscountType = 33,
  [EnumMember] InvalidPriceLevelCurrency = 34,
  [EnumMember] PriceAttributeOutOfRange = 35,
  [EnumMember] BaseCurrencyAttributeOverflow = 36,
  [EnumMember] BaseCurrencyAttributeUnderflow = 37,
}
