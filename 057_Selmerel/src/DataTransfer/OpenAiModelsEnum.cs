/*
 * Lists OpenAI model names as an enum and converts an enum member name into the model identifier
 * the API expects.
 */
using System;
using System.ComponentModel;

namespace Selmerel.DataTransfer
{
    public static class OpenAiModelsEnum
    {
        /// <summary>
        /// Member names replace the dots and hyphens of each identifier with underscores, because
        /// C# identifiers allow neither; the identifier itself is kept in the Description
        /// attribute.
        /// </summary>
        public enum OpenAi
        {
            /// <summary>
            /// Declaration order fixes each member's numeric value, starting at 0 here.
            /// </summary>
            [Description("chatgpt-4o-latest")]
            ChatGPT_4o_Latest,
            [Description("gpt-3.5-turbo")]
            Gpt_3_5_Turbo,
            [Description("gpt-3.5-turbo-0125")]
            Gpt_3_5_Turbo_0125,
            [Description("gpt-3.5-turbo-1106")]
            Gpt_3_5_Turbo_1106,
            [Description("gpt-3.5-turbo-16k")]
            Gpt_3_5_Turbo_16k,
            [Description("gpt-4")]
            Gpt_4,
            [Description("gpt-4-0125-preview")]
            Gpt_4_0125_Preview,
            [Description("gpt-4-0613")]
            Gpt_4_0613,
            [Description("gpt-4-1106-preview")]
            Gpt_4_1106_Preview,
            [Description("gpt-4-turbo")]
            Gpt_4_Turbo,
            [Description("gpt-4-turbo-2024-04-09")]
            Gpt_4_Turbo_2024_04_09,
            [Description("gpt-4-turbo-preview")]
            Gpt_4_Turbo_Preview,
            [Description("gpt-4o")]
            Gpt_4_o,
            [Description("gpt-4o-2024-05-13")]
            Gpt_4_o_2024_05_13,
            [Description("gpt-4o-2024-08-06")]
            Gpt_4_o_2024_08_06,
            [Description("gpt-4o-2024-11-20")]
            Gpt_4_o_2024_11_20,
            [Description("gpt-4o-mini")]
            Gpt_4_o_Mini,
            [Description("gpt-4o-mini-2024-07-18")]
            Gpt_4_o_Mini_2024_07_18,
            /// <summary>
            /// Dotted versions are restored by the switch, so Gpt_4_1_Mini becomes "gpt-4.1-mini".
            /// </summary>
            [Description("gpt-4.1")]
            Gpt_4_1,
            [Description("gpt-4.1-mini")]
            Gpt_4_1_Mini,
            [Description("gpt-4.1-nano")]
            Gpt_4_1_Nano,
            [Description("gpt-5")]
            Gpt_5,
            [Description("gpt-5-mini")]
            Gpt_5_Mini,
            [Description("gpt-5-nano")]
            Gpt_5_Nano,
            [Description("gpt-5.1")]
            Gpt_5_1,
            [Description("gpt-5.2")]
            Gpt_5_2
        }

        /// <summary>
        /// Only member names are accepted, ignoring case: "gpt_4_o_mini" returns "gpt-4o-mini", but
        /// the identifier "gpt-4o-mini" itself matches no member and throws ArgumentException.
        /// </summary>
        public static string EnumToString(string enumName)
        {
            // Enum.TryParse also accepts numeric strings, so "3" parses to Gpt_3_5_Turbo_1106 by
            // declaration order; inserting a member mid-list shifts such numbers.
            if (Enum.TryParse(enumName,true, out OpenAi model))
            {
                // Every member has its own arm, so the default arm is reached only by an undefined
                // numeric value such as "99", which throws ArgumentOutOfRangeException. Adding a
                // member needs an arm here as well as its Description, because the switch does not
                // read the attribute.
                return model switch
                {
                    OpenAi.ChatGPT_4o_Latest => "chatgpt-4o-latest",
                    OpenAi.Gpt_3_5_Turbo => "gpt-3.5-turbo",
                    OpenAi.Gpt_3_5_Turbo_0125 => "gpt-3.5-turbo-0125",
                    OpenAi.Gpt_3_5_Turbo_1106 => "gpt-3.5-turbo-1106",
                    OpenAi.Gpt_3_5_Turbo_16k => "gpt-3.5-turbo-16k",
                    OpenAi.Gpt_4 => "gpt-4",
                    OpenAi.Gpt_4_0125_Preview => "gpt-4-0125-preview",
                    OpenAi.Gpt_4_0613 => "gpt-4-0613",
                    OpenAi.Gpt_4_1106_Preview => "gpt-4-1106-preview",
                    OpenAi.Gpt_4_Turbo => "gpt-4-turbo",
                    OpenAi.Gpt_4_Turbo_2024_04_09 => "gpt-4-turbo-2024-04-09",
                    OpenAi.Gpt_4_Turbo_Preview => "gpt-4-turbo-preview",
                    OpenAi.Gpt_4_o => "gpt-4o",
                    OpenAi.Gpt_4_o_2024_05_13 => "gpt-4o-2024-05-13",
                    OpenAi.Gpt_4_o_2024_08_06 => "gpt-4o-2024-08-06",
                    OpenAi.Gpt_4_o_2024_11_20 => "gpt-4o-2024-11-20",
                    OpenAi.Gpt_4_o_Mini => "gpt-4o-mini",
                    OpenAi.Gpt_4_o_Mini_2024_07_18 => "gpt-4o-mini-2024-07-18",
                    OpenAi.Gpt_4_1 => "gpt-4.1",
                    OpenAi.Gpt_4_1_Nano => "gpt-4.1-nano",
                    OpenAi.Gpt_4_1_Mini => "gpt-4.1-mini",
                    OpenAi.Gpt_5 => "gpt-5",
                    OpenAi.Gpt_5_Mini => "gpt-5-mini",
                    OpenAi.Gpt_5_Nano => "gpt-5-nano",
                    OpenAi.Gpt_5_1 => "gpt-5.1",
                    OpenAi.Gpt_5_2 => "gpt-5.2",
                    _ => throw new ArgumentOutOfRangeException(nameof(model), model, null)
                };
            }
            // Reached for null, empty or any text that is neither a member name nor a number.
            throw new ArgumentException("Invalid enum name: " + enumName, nameof(enumName));   
        }
    }
}
