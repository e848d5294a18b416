/*
 * Named parameter with an id, type and string value; GetValue, Parameterize and Resolve return
 * null and ValueEquals returns false whatever the input.
 */
using System;

namespace Selmerel.Core
{
    public class ProjectParameter : NamedBase
    {
        public string Id { get; set; }

        public ProjectParameterType ParameterType { get; set; }

        public string ValueStr { get; set; }


        public object GetValue() => null;
        public string Parameterize(string resolved) => null;
        public string Resolve(string parameterized) => null;
        public bool ValueEquals(Object value) => false;
    }
}
