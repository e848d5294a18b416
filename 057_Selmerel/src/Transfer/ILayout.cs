/*
 * Describes a record layout: description, fields, validation rules, underlying meta, key field
 * indexes and a tree flag, plus creating an interpreter for the validation rules and checking a
 * record for nulls.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public interface ILayout : IVerifiable, IMetaObject
    {
        string Description { get; }
        LayoutFieldList Fields { get; }
        DataQualityRuleList ValidationRules { get; }
        IMetaObject Meta { get; }
        List<int> KeyFieldIndexes { get; }
        bool IsTreeLayout { get; }
        NetInterpreter CreateValidationRulesInterpreter();
        /// <summary>
        /// throwException defaults to true, so a caller wanting a non-throwing check must pass
        /// false.
        /// </summary>
        void CheckForNulls(RecordObject record, bool throwException = true);
    }
}
