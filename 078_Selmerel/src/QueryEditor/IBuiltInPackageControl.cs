/*
 * Gives a built-in package control a settable Project.
 */
using Selmerel.Versioning;

namespace Selmerel.QueryEditor
{
    interface IBuiltInPackageControl
    {
        public Project Project { get; set; }
    }
}
