/*
 * Sample members: TestMethod cuts five characters starting at index 7 of a localized string, and
 * TestPerson builds a Person record from two localized strings.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.Core;

public class Test
{
    public ReadOnlySpan<char> TestMethod()
    {
        var str = Localizable.Strings.helloWorld;
        var str2 = str.Substring(7, 5);
        ReadOnlySpan<char> span = str;
        // Slicing the span copies nothing; a string under 12 characters makes both cuts throw.
        return span.Slice(7, 5);
    }

    public Person TestPerson()
    {
        return new Person(Localizable.Strings.test, Localizable.Strings.last);
    }

    public record Person
    {
        public Person(string first, string last)
        {
            FirstName = first;
            LastName = last;
        }

        public string LastName { get; }

        public string FirstName { get; }
    }
}
