/*
 * Resolves identifiers in an expression against metadata objects and marks each one with its
 * member kind, target metadata, index and types. A member check first accepts an object function
 * used on an object container. Otherwise it asks the metadata for the member kind and adjusts that
 * kind by whether the identifier is used as a container. It then fills in the identifier according
 * to the kind. Unknown members, and metadata that reports a kind but cannot find the member, raise
 * a LangException.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;

namespace Selmerel.RulesEngine;

internal class DataObjectTypeChecker : ObjectTypeChecker
{
    public override bool IsMember(NetContextEntry entry, AeIdentifier member, NetInterpreter interpreter)
    {
        return IsMember(entry.Meta, member, interpreter);
    }

    public override bool IsMember(AeExpression container, AeExpression member, NetInterpreter interpreter)
    {
        //first look for collection function
        if (container.ObjectType == RuleObjectType.Object && interpreter.IsObjectFunction(member.Token))
        {
            // The object function inherits the container's metadata and .NET type, so later steps
            // treat it as acting on that object.
            member.ObjectType = RuleObjectType.ObjectFunction;
            member.Meta = container.Meta;
            member.NetType = container.NetType;
            return true;
        }

        return IsMember(container.Meta, member, interpreter);
    }

    /// <summary>
    /// Reconciles the kind that the metadata reports with how the token is used. For example, if
    /// "Orders" is reported as Element but is used as a container, the referenced index is -1 and
    /// the child index is 2, the result is Child. In the opposite case, a Child or Referenced name
    /// that is not used as a container becomes Element when an element of that name exists.
    /// </summary>
    MemberType GetMemberType(IMetaObject meta, string token, bool isTokenAContainer)
    {
        var memberType = meta.GetMemberType(token);
        if (memberType == MemberType.Element && isTokenAContainer)
        {
            if (meta.GetReferencedIndex(token) >= 0)
                return MemberType.Referenced;
            if (meta.GetChildIndex(token) >= 0)
                return MemberType.Child;
            return memberType;
        }

        if (!isTokenAContainer && (memberType == MemberType.Child || memberType == MemberType.Referenced))
        {
            if (meta.GetElementIndex(token) >= 0)
                return MemberType.Element;
            return memberType;
        }

        return memberType;
    }

    bool IsMember(IMetaObject meta, AeExpression identifier, NetInterpreter interpreter)
    {
        var ident = (AeIdentifier)identifier;
        // The adjusted kind is stored on the identifier before the switch, so callers can read it
        // even when no case below fills anything else.
        ident.MemberType = GetMemberType(meta, ident.Token, ident.IsContainer);
        switch (ident.MemberType)
        {
            case MemberType.Invalid:
                throw new LangException(identifier.TextRange, string.Format("{0} is not a member of {1}.", identifier.Token, meta.Name));

            case MemberType.Parent:
                {
                    if (interpreter.Options.AllowChildrenInPaths)
                    {
                        throw new LangException(string.Format(Messages.KeywordParentIsNotAllowedInThisContext.Text));
                    }

                    ident.Meta = meta.Parent;
                    ident.ObjectType = RuleObjectType.Parent;
                    break;
                }

            case MemberType.Child:
                {
                    // A negative index here means the metadata claimed a child member but cannot
                    // locate it, so it is reported as a faulty metadata implementation rather than
                    // a user error.
                    ident.Index = meta.GetChildIndex(ident.Token);
                    if (ident.Index < 0)
                    {
                        throw new LangException(string.Format(Messages.InvalidMetaObjectImplementation_ChildObjectP0NotFound.Text, ident.Token));
                    }

                    ident.Meta = meta.Children[ident.Index];
                    // Child members resolve to a collection typed by the child metadata at that
                    // index, and referenced members resolve to an embedded object.
                    ident.ObjectType = RuleObjectType.Collection;
                    break;
                }

            case MemberType.Referenced:
                {
                    ident.Index = meta.GetReferencedIndex(ident.Token);
                    if (ident.Index < 0)
                    {
                        throw new LangException(string.Format(Messages.InvalidMetaObjectImplementation_ReferencedObjectP0NotFound.Text, ident.Token));
                    }

                    ident.Meta = meta.Referenced[ident.Index];
                    ident.ObjectType = RuleObjectType.EmbeddedObject;
                    break;
                }

            case MemberType.Messages:
                {
                    // Only metadata that implements IMetaObjectWithMessages can supply a message
                    // object.
                    var metaMsg = meta as IMetaObjectWithMessages;
                    if (metaMsg == null)
                    {
                        throw new LangException(string.Format(Messages.metaObjectDoesNotSupportMessages.Text, meta.Name));
                    }

                    ident.Meta = metaMsg.Messages;
                    ident.ObjectType = RuleObjectType.Message;
                    break;
                }

            case MemberType.Element:
                {
                    ident.Index = meta.GetElementIndex(ident.Token);
                    if (ident.Index < 0)
                    {
                        throw new LangException(string.Format(Messages.InvalidMetaObjectImplementation_ElementP0NotFound.Text, ident.Token));
                    }

                    var el = meta.Elements[ident.Index];
                    // An element keeps its owning metadata as Meta. The element itself is reached
                    // through Index.
                    ident.Meta = meta;
                    ident.DataType = el.DataType;
                    ident.NetType = Common.GetSystemType(el.DataType);
                    ident.ObjectType = RuleObjectType.Element;
                    // The data type is checked after the identifier's fields are set, so an
                    // unsupported type throws with those fields already filled.
                    if (!Common.IsValidElementDataType(ident.DataType))
                    {
                        throw new LangException(string.Format(Messages.DataTypeP0IsNotSupportedByRulesEngine.Text, ident.DataType));
                    }

                    break;
                }
        }

        // Every kind that did not throw returns true. A kind without a case here leaves only
        // MemberType set.
        return true;
    }
}
