/*
 * Checks an IMetaObject's input pagination fields and returns a sequence of strings.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Core;

public interface IVerifyInputPaginationFields
{
    IEnumerable<string> Verify(IMetaObject metaObject);
}
