/*
 * Holds a file path with iteration options as a parameter value. Values are compared by their
 * ToString text, and the value's own verification messages are reported as errors.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer;

public class ParameterInfoFilePathWithIterationOption : ParameterInfoComplex<FileInfoWithIteratorOption>
{
    public ParameterInfoFilePathWithIterationOption()
    {
        DataType = DataType.FilePath;
    }

    /// <summary>
    /// Compares the ToString text of both sides, so an argument of any type with matching text
    /// counts as equal. Null on either side gives false.
    /// </summary>
    public override bool CurrentValueEquals(object value)
    {
        if (_CurrentValue == null || value == null) return false;

        return _CurrentValue.ToString() == value.ToString();
    }

    protected override bool AreCurrentAndNewValuesSameImp()
    {
        return _CurrentValue.ToString() == NewValue.ToString();
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (_NewValue is FileInfoWithIteratorOption newFileInfo)
        {
            var messages = new VerificationContext();
            newFileInfo.Verify(messages);

            foreach (var m in messages.Messages)
            {
                verifier.AddMessage(name, m.Message, MessageType.Error);
            }
        }
    }
}
