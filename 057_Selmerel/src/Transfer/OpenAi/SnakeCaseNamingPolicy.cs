/*
 * Converts property names to lower snake case for System.Text.Json, so "FineTunedModel" becomes
 * "fine_tuned_model".
 */
using System.Text;
using System.Text.Json;

namespace Selmerel.Transfer.OpenAi;

public class SnakeCaseNamingPolicy : JsonNamingPolicy
{
    public override string ConvertName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }

        var builder = new StringBuilder();

        builder.Append(char.ToLowerInvariant(name[0]));

        for (int i = 1; i < name.Length; i++)
        {
            // Every uppercase letter after the first gets its own underscore, so "ID" becomes
            // "i_d".
            if (char.IsUpper(name[i]))
            {
                builder.Append('_');
                builder.Append(char.ToLowerInvariant(name[i]));
            }
            else
            {
                builder.Append(name[i]);
            }
        }

        return builder.ToString();
    }
}
