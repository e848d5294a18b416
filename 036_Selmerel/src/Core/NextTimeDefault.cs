/*
 * Stores per-name next-time defaults as strings, with optional XML round-tripping of whole
 * objects. SerializeAndDeposit turns an object into XML through XmlConverter and stores it under a
 * name, replacing any earlier value. RetrieveAndDeserialize reads it back as a requested type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Core
{
    [Serializable]
    public class NextTimeDefaultList : NamedObjectList<NextTimeDefault>
    {
        public void Deposit(string name, string value)
        {
            this[name] = new NextTimeDefault(name, value);
        }

        public void SerializeAndDeposit(string name, object value)
        {
            // A null or empty name or a null value is ignored silently, leaving any stored default
            // untouched.
            if (string.IsNullOrEmpty(name) || value == null)
                return;

            try
            {
                string valueInXml = XmlConverter.ClassObjectToXml(value);
                Deposit(name, valueInXml);
            }
            catch (Exception e)
            {
                // Wraps any serialization failure in a CPException with a localized message and
                // keeps the original as the inner exception.
                throw new CPException(string.Format(Localizable.Messages.ErrorSerializingNextTimeDefaultObject_P0.Text,
                    e.Message), e);
            }
        }

        public string Retrieve(string name)
        {
            if (IndexOf(name) >= 0)
                return this[name].Value;

            return null;
        }

        public object RetrieveAndDeserialize(string name, Type objectType)
        {
            string value = Retrieve(name);
            if (string.IsNullOrEmpty(value))
                return null;

            try
            {
                return XmlConverter.XmlToClassObject(value, objectType);
            }
            catch (Exception)
            {
                // A stored value that no longer deserializes is deleted, so the next call finds
                // nothing and returns null at once.
                RemoveAt(IndexOf(name));
                return null;
            }
        }
    }

    [Serializable]
    public class NextTimeDefault : INamed
    {
        public NextTimeDefault()
        {
        }

        public NextTimeDefault(string name, string value)
        {
            Name = name;
            Value = value;
        }

        private string _Name;

        [XmlAttribute]
        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        [XmlAttribute]
        public string Value;
    }
}
