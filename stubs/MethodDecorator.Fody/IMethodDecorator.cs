// Stand-in for the interface of the MethodDecorator.Fody add-in, which no registry serves. The add-in is an IL
// weaver that calls these members around each decorated method at build time; without it nothing calls them,
// so the product's condition attributes (036 QC CheckConditionAttribute and its Is*Server attributes) compile
// but do not run their checks.
using System;
using System.Reflection;

namespace MethodDecorator.Fody.Interfaces
{
    public interface IMethodDecorator
    {
        void Init(object instance, MethodBase method, object[] args);

        void OnEntry();

        void OnExit();

        void OnException(Exception exception);
    }
}
