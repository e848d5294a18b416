/*
 * Checks the pagination fields of an IMetaObject layout and returns the results as a List of
 * strings.
 */
using System.Collections.Generic;

namespace Selmerel.Core;

public interface IVerifyPaginationFields
{
    List<string> VerifyFields(IMetaObject layout);
}
