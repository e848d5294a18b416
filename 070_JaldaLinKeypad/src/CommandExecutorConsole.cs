/*
 * Console ICommandExecutor that performs no action and only dumps, through KeypadUtils, the name
 * of the called method; ExecuteSelect also dumps the selected lights. ExecuteLoad returns an
 * already completed task, so awaiting it finishes at once.
 */
namespace JaldaLin.Keypad
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class CommandExecutorConsole : ICommandExecutor
    {
        public void ExecuteSelect(List<KeypadLight> selection)
        {
            KeypadUtils.DumpContext(nameof(this.ExecuteSelect));
            KeypadUtils.DumpLights(nameof(selection), selection);
        }

        public void ExecuteClear()
        {
            KeypadUtils.DumpContext(nameof(this.ExecuteClear));
        }

        public void ExecuteStore(List<KeypadLight> selection, string name)
        {
            KeypadUtils.DumpContext(nameof(this.ExecuteStore));
        }

        public Task ExecuteLoad(string name)
        {
            KeypadUtils.DumpContext(nameof(this.ExecuteLoad));
            return Task.CompletedTask;
        }

        public void ExecuteRuntime(List<KeypadLight> selection, int value)
        {
            KeypadUtils.DumpContext(nameof(this.ExecuteRuntime));
        }
    }
}
