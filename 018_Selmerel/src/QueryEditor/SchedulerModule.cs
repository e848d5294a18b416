/*
 * Registers the scheduler as an IDE module. On construction it asks a CommandList to create
 * commands from the assembly this module is compiled into, using SchedulerCommandBase as the type
 * to match, and it adds a "Scheduler" bar-manager mode.
 */
using System.Reflection;
using Selmerel.IDE;
using Selmerel.Packaging;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.QueryEditor
{
    public class SchedulerModule : IdeModuleBase, ILicensedModule
    {
        public string LicenseCode => "ModuleScheduler";

        public SchedulerModule()
        {
            AddCommands();
            BarManagerModes.Add("Scheduler");
        }

        private void AddCommands()
        {
            var commands = new CommandList();
            commands.InstantiateCommands(Assembly.GetExecutingAssembly(), typeof(SchedulerCommandBase));
            Commands.AddRange(commands);
        }
    }
}
