/*
 * Holds a pair of command strings: one to run and one to activate.
 */
namespace Selmerel.Transfer
{
    public class VirtualEnvConfig
    {
        public string RunCommand { get; set; }
        public string ActivationCommand { get; set; }
    }
}
