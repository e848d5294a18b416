/*
 * A compiled command: a command type plus an ordered list of arguments, which AddArgument creates,
 * appends and returns for the caller to fill. ToString writes a multi-line dump that frames each
 * argument with >>> and <<< and lists its operations as "type : value".
 */
namespace JaldaLin.Keypad
{
    using System.Collections.Generic;
    using System.Text;

    public class Command
    {
        public CommandType Type;

        public List<Argument> Arguments = new List<Argument>();

        public Argument AddArgument()
        {
            Argument argument = new Argument();
            Arguments.Add(argument);
            return argument;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Command: {Type}");
            sb.AppendLine($"--> arguments -->");
            foreach (Argument argument in Arguments)
            {
                sb.AppendLine(">>>");
                foreach (Operation operation in argument.Operations)
                {
                    sb.AppendLine($"{operation.Type} : {operation.Value}");
                }

                sb.AppendLine("<<<");
            }

            sb.AppendLine($"<-- arguments <--");
            return sb.ToString();
        }
    }
}
