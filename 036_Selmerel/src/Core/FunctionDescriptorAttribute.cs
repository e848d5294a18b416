/*
 * An attribute that carries only a descriptor code string.
 */
using System;

namespace Selmerel.Core
{
    public class FunctionDescriptorAttribute : Attribute
    {
        public string DescriptorCode { get; set; }
    }
}
