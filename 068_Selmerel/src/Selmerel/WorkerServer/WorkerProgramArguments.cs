/*
 * Worker-specific command-line arguments: the 'T' option is redefined with the long name
 * tenantLimit and a parameter, and is made the default option.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.WorkerServer
{
    public class WorkerProgramArguments : ProgramArguments
    {
        public const string TenantLimit = "tenantLimit";

        public WorkerProgramArguments(string[] args)
            : base(args)
        {
            
        }

        protected override ProgramOption GetDefaultOption()
        {
            return this['T'];
        }
        
        protected override void InitOptions()
        {
            base.InitOptions();
            
            // Removing it first keeps a single 'T' entry in Options.
            Options.Remove(this['T']);
            Options.Add(new ProgramOption('T', TenantLimit, takesParam: true));
        }
    }
}
