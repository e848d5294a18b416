/*
 * Orders named calculations so that each follows the calculations it reads, and collects the
 * element paths that an expression reads. Both builders walk depth first and add a field's
 * dependencies before the field itself. A stack of the fields currently being visited detects
 * cycles, which raise a LangException. The tree builder matches dependencies by full path text and
 * drops names that are not keys. CalculationSequenceBuilder follows only elements of its own
 * metadata, by element name. DependencyVisitor supplies the paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;

namespace Selmerel.RulesEngine;

public class CalculationSequenceBuilderTree
{
    public string[] GetCalculationSequence(Dictionary<string, DependencyList> dependencies)
    {
        var meta = new StringKeyCollection();
        Stack<string> calculationStack = new Stack<string>();
        foreach (KeyValuePair<string, DependencyList> field in dependencies)
        {
            AddField(field.Key, dependencies, meta, calculationStack);
        }

        // During recursion, dependency names that are not keys are also added to the ordered list,
        // so this filter keeps only keys. For example, with keys A and B where A reads X.C, the
        // walk gives X.C, A, B and the result is A, B.
        return meta.Where(dependencies.ContainsKey).ToArray();
    }

    private void AddField(string fieldName, Dictionary<string, DependencyList> dependencies, StringKeyCollection orderedFields, Stack<string> fieldStack)
    {
        if (orderedFields.Contains(fieldName))
        {
            return;
        }

        // A name still on the stack means the walk has come back to it, as in A reads B and B
        // reads A, which throws naming A.
        if (fieldStack.Contains(fieldName))
        {
            throw new LangException(string.Format(Messages.CircularReferenceFoundForFieldP0.Text, fieldName));
        }

        fieldStack.Push(fieldName);
        if (dependencies.ContainsKey(fieldName))
        {
            string[] array = dependencies[fieldName].Cast<ObjectPath>().Where((ObjectPath item) => item.IsElement).Select((ObjectPath item) => item.ToString())
                .ToArray();
            foreach (string dependency in array)
            {
                // A field that reads itself is skipped here, so a direct self reference is not
                // treated as a cycle.
                if (!(fieldName == dependency))
                {
                    AddField(dependency, dependencies, orderedFields, fieldStack);
                }
            }
        }

        if (!orderedFields.Contains(fieldName))
        {
            orderedFields.Add(fieldName);
        }

        // Popping only after the field is ordered lets two fields that share a dependency reach it
        // without a false cycle.
        fieldStack.Pop();
    }
}

public class CalculationSequenceBuilder
{
    private readonly NetInterpreter Interpreter;
    private readonly IMetaObject Meta;
    /// <summary>
    /// When true, a field that reads itself directly is tolerated. Longer cycles still throw.
    /// </summary>
    private readonly bool SelfReferenceAllowed;

    public CalculationSequenceBuilder(IMetaObject meta, NetInterpreter interpreter, bool selfReferenceAllowed = false)
    {
        Meta = meta;
        Interpreter = interpreter;
        SelfReferenceAllowed = selfReferenceAllowed;
    }

    public string[] GetCalculationSequence(Dictionary<string, string> NameExpressions)
    {
        var dependencies = new Dictionary<string, DependencyList>();
        foreach (var kvp in NameExpressions)
            dependencies[kvp.Key] = DependencyGenerator.GetDependencies(kvp.Value, Interpreter);
        return GetCalculationSequence(dependencies);
    }

    public string[] GetCalculationSequence(Dictionary<string, DependencyList> dependencies)
    {
        StringKeyCollection meta = new StringKeyCollection();
        Stack<string> calculationStack = new Stack<string>();
        foreach (KeyValuePair<string, DependencyList> field in dependencies)
        {
            AddField(field.Key, dependencies, meta, calculationStack);
        }

        // Unlike the tree builder, this keeps names that are not keys. An element that is read but
        // never calculated still appears, before the fields that read it.
        return meta.ToArray();
    }

    private void AddField(string fieldName, Dictionary<string, DependencyList> dependencies, StringKeyCollection orderedFields, Stack<string> fieldStack)
    {
        if (orderedFields.Contains(fieldName))
        {
            return;
        }

        if (fieldStack.Contains(fieldName))
        {
            // Only a field on top of the stack is skipped, meaning it read itself directly. For A
            // reading B and B reading A, the top is B when A recurs, so the call throws.
            if (SelfReferenceAllowed && fieldStack.Count > 0 && fieldStack.Peek() == fieldName)
                return;
            throw new LangException(string.Format(Messages.CircularReferenceFoundForFieldP0.Text, fieldName));
        }

        fieldStack.Push(fieldName);
        if (dependencies.ContainsKey(fieldName))
        {
            var deps = dependencies[fieldName].Cast<ObjectPath>()
                .Where(item => item.IsElement && item.Meta == Meta)
                .Select(item => item.MetaElement.Name);
            foreach (string dep in deps)
            {
                AddField(dep, dependencies, orderedFields, fieldStack);
            }
        }

        if (!orderedFields.Contains(fieldName))
        {
            orderedFields.Add(fieldName);
        }

        fieldStack.Pop();
    }
}

internal class DependencyVisitor : AeVisitorBase
{
    /// <summary>
    /// Each path is kept once, however often the expression reads it.
    /// </summary>
    private readonly ObjectPathDictionaryNoValue _Dependencies = new ObjectPathDictionaryNoValue();

    public ObjectPath[] Dependencies => _Dependencies.Keys.ToArray();

    protected override void RunVisitor(AlBase expr)
    {
        // Clearing first means a reused visitor reports only the latest expression.
        _Dependencies.Clear();
        expr.Accept(this);
    }

    public override void MemberAccess(AeMemberAccess node)
    {
        AddPath(node);
    }

    public override void Identifier(AeIdentifier node)
    {
        // An identifier counts if it starts a chain or is itself an element. AddPath then keeps
        // only paths that point to an element.
        if (IsFirstNode(node) || node.ObjectType == RuleObjectType.Element)
        {
            AddPath(node);
        }
    }

    private void AddPath(AeExpression node)
    {
        if (node.Path != null && node.Path.IsElement)
        {
            _Dependencies.AddIfNotPresent(node.Path);
        }
    }

    /// <summary>
    /// Adds no dependency for a function node.
    /// </summary>
    public override void Function(AeFunction node)
    {
    }
}
