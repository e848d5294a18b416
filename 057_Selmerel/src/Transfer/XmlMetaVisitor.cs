/*
 * Walks an XmlMetaObject with all member types and passes each visited node to a callback or to an
 * override of Visit. Each Process overload that takes a delegate stores it and clears the other
 * one; the parameterless overload keeps whatever delegates an earlier call left.
 */
using Selmerel.Core;
using Selmerel.Localization;
using MemberType = Selmerel.Core.MemberType;

namespace Selmerel.Transfer;

public class XmlMetaVisitor
{
    private XmlVisitorDelegate _MethodToCall;
    private XmlVisitorVoidDelegate _VoidMethodToCall;

    public void Process(XmlMetaObject meta, XmlVisitorDelegate methodToCall)
    {
        _VoidMethodToCall = null;
        _MethodToCall = methodToCall;
        meta.Accept(this, MemberType.All);
    }

    public void Process(XmlMetaObject meta, XmlVisitorVoidDelegate methodToCall)
    {
        _MethodToCall = null;
        _VoidMethodToCall = methodToCall;
        meta.Accept(this, MemberType.All);
    }

    public void Process(XmlMetaObject meta)
    {
        meta.Accept(this, MemberType.All);
    }

    /// <summary>
    /// A bool callback's result is returned as is, and a void callback always yields true. With
    /// neither callback set, a subclass must override this method or it throws.
    /// </summary>
    public virtual bool Visit(XmlMetaObject meta, MemberType memberType)
    {
        if (_MethodToCall != null)
            return _MethodToCall(meta, memberType);

        if (_VoidMethodToCall != null)
        {
            _VoidMethodToCall(meta, memberType);
            return true;
        }

        throw new TransferException(Localizable.Messages.YouMustOverrideThisMethodOrProvideACallbackDelegateForThisVisitor.Text);
    }
}
