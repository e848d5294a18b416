/*
 * Derives the hash and activation strings for offline activation by interleaving a key with a
 * second string and passing the result to Encrypt.EncryptString. The activation code is built from
 * the key and the hash, and the hash from the key and a machine name.
 */
using Selmerel.Core;
using System.Linq;
using System.Text;

namespace Selmerel.Licensing
{
    public class LicenseKeyActivation
    {
        private const int NUM_VALS = 12;

        public string GenerateActivationCode(string key, string hash)
        {
            return Encrypt.EncryptString(Combine(key, hash));
        }

        public string GenerateHashCode(string key, string machine)
        {
            return Encrypt.EncryptString(Combine(key, machine));
        }

        private string Combine(string key, string machine)
        {
            // Drops everything up to and including the first dash, then removes the remaining
            // dashes. A key with no dash makes the [1] index throw.
            string _key = key.Split(new[] { '-' }, 2)[1].RemoveChars(new[] { '-' });  // leave out prefixes
            StringBuilder builder = new StringBuilder();
            int i = 0, j = 0;
            // Alternates 12 characters from each string, wrapping to the start of the shorter one,
            // so the result is always 24 characters. For example, body "ABC" with "XY" starts
            // "AXBYCXAYBXCY" and repeats. An empty second string throws.
            for (int k = 0; k < NUM_VALS; k++)
            {
                if (i == _key.Length) i = 0;
                if (j == machine.Length) j = 0;
                builder.Append(_key[i]);
                builder.Append(machine[j]);
                i++; j++;
            }
            return builder.ToString();
        }
    }
}
