/*
 * Walks an ATL script as a visitor and gathers each variable assignment as a name/value pair, with
 * the value in its text form.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Transfer
{
    public class AtlParameterCollector : AtlVisitor
    {
        private readonly List<NameValue> _parameters = [];

        public AtlParameterCollector(AtlScript script) : base(script)
        {
        }

        public IEnumerable<NameValue> Parameters
        {
            get
            {
                // Each read clears the list and reruns Process, so repeated reads do not pile up
                // duplicates. The returned list is the same instance the next read clears.
                _parameters.Clear();
                Process();
                return _parameters;
            }
        }

        public override void SetVariable(AtlVariable command)
        {
            var item = new NameValue
            {
                Name = command.Name.Token,
                Value = command.VariableValue.ToString()
            };

            _parameters.Add(item);
        }

    }
}
