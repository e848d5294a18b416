/*
 * Holds a string together with its DoEncrypt form and keeps the two in step: setting Value
 * encrypts, and setting E decrypts. Value is XmlIgnore, so XML serialization stores only E, and
 * reading it back restores Value through the E setter.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class EncryptedString
    {
        private string _E;
        private string _Value;


        public EncryptedString()
        {

        }

        public EncryptedString(EncryptedString str)
        {
            _Value = str._Value; _E = str._E;
        }

        [XmlIgnore]
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                _E = string.IsNullOrEmpty(_Value) ? string.Empty : Encrypt.DoEncrypt(value);

            }
        }

        public string E
        {
            get
            {
                return _E;
            }
            set
            {
                _E = value;
                // An empty E keeps any existing plain text and re-encrypts it, so reading an empty
                // E never clears Value. A non-empty E that fails to decrypt throws from Decrypt.
                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(Value))
                        _E = Encrypt.DoEncrypt(Value);
                    else
                        Value = string.Empty;
                }
                else
                    _Value = Encrypt.Decrypt(value);

            }
        }

    }
}
