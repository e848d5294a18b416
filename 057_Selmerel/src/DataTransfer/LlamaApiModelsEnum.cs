/*
 * Maps Llama model enum member names to the model identifiers the API expects.
 */
using System;
using System.ComponentModel;

namespace Selmerel.DataTransfer
{
    public static class LlamaApiModelsEnum
    {
        public enum LlamaApi
        {
            [Description("llama3-8b")]
            Llama3_8b,
            [Description("llama3.2-3b")]
            Llama3_2_3b,
            [Description("llama3-70b")]
            Llama3_70b,
            [Description("llama3.1-8b")]
            Llama3_1_8b,
            [Description("llama3.2-90b-vision")]
            Llama3_2_90b_Vision
        }

        /// <summary>
        /// Parses enumName as a member name, ignoring case; for example, "LLAMA3_2_3B" gives
        /// "llama3.2-3b". A name that matches no member throws ArgumentException. An undefined
        /// numeric string such as "9" parses but falls through to the default arm.
        /// </summary>
        public static string EnumToString(string enumName)
        {
            if (Enum.TryParse(enumName, true, out LlamaApi model))
            {
                // The switch spells out each identifier instead of reading the Description
                // attributes, so both must change together.
                return model switch
                {
                    LlamaApi.Llama3_8b => "llama3-8b",
                    LlamaApi.Llama3_2_3b => "llama3.2-3b",
                    LlamaApi.Llama3_70b => "llama3-70b",
                    LlamaApi.Llama3_1_8b => "llama3.1-8b",
                    LlamaApi.Llama3_2_90b_Vision => "llama3.2-90b-vision",
                    _ => throw new ArgumentOutOfRangeException(nameof(model), model, null)
                };
            }
            throw new ArgumentException("Invalid enum name: " + enumName, nameof(enumName));
        }
    }
}
