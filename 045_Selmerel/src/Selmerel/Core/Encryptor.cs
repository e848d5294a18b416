/*
 * Encrypts and decrypts strings, files and streams with a Rijndael cipher whose key and IV are
 * fixed in the constructor, so every instance produces matching output. Every path ends in the
 * stream pair Encrypt(Stream, Stream) and Decrypt(Stream, Stream). These wrap one side in a
 * CryptoStream and copy the bytes through MoveData. String overloads carry ciphertext as Base64
 * and plaintext as ASCII, and file overloads open both paths through Convert.
 */
using System.Security.Cryptography;
using System.Text;
using Selmerel.Localization;

namespace Selmerel.Core;

/// <summary>
/// Encryption helper class.
/// </summary>
public class Encryptor : IEncryptor
{
    //Initial setting for the RijndaelManaged class object
    readonly byte[] _IV;
    readonly byte[] _Key;
    /// <summary>
    /// Uses the default mode and padding; this one instance serves both directions, and each stream
    /// gets a new transform.
    /// </summary>
    readonly RijndaelManaged _rijAlgo = new RijndaelManaged();

    public Encryptor()
    {
        // The 32 ASCII bytes give a 256-bit key; the 16-byte IV matches the default 128-bit block
        // size.
        _Key = Encoding.ASCII.GetBytes("PLACEHOLDER_KEY_32_BYTES_LONG___");
        _IV = Encoding.ASCII.GetBytes("PLACEHOLDER_IV16");
    }

    /// <summary>
    /// The using blocks dispose both file streams after the transfer.
    /// </summary>
    private void Convert(string inputFilePath, string outputFilePath, bool isEncrypt)
    {
        using (Stream input = CPFileStream.CreateRead(inputFilePath))
        {
            using (Stream output = CPFileStream.CreateWrite(outputFilePath))
            {
                if (isEncrypt)
                {
                    Encrypt(input, output);
                }
                else
                {
                    Decrypt(input, output);
                }
            }
        }
    }

    private void MoveData(Stream input, Stream output)
    {
        const int bufferSize = 256;
        byte[] buffer = new byte[bufferSize];
        int sizeRead;
        // Reads at most 100 bytes per pass and stops when Read returns 0; for example, 250 bytes
        // can take reads of 100, 100 and 50.
        while ((sizeRead = input.Read(buffer, 0, 100)) > 0)
        {
            output.Write(buffer, 0, sizeRead);
        }
    }

    public string Encrypt(string data)
    {
        MemoryStream ms = new MemoryStream();
        MemoryStream ms2 = new MemoryStream(Encoding.ASCII.GetBytes(data));
        // Encrypt(Stream, Stream) closes the CryptoStream, which writes the final padded block
        // into ms. ToArray still works after the MemoryStream is closed.
        Encrypt(ms2, ms);
        return System.Convert.ToBase64String(ms.ToArray());
    }

    public void Encrypt(string inputFilePath, string outputFilePath)
    {
        Convert(inputFilePath, outputFilePath, true);
    }

    public void Encrypt(Stream input, Stream output)
    {
        Stream output2 = GetOutputCryptoStream(output);
        MoveData(input, output2);
        // Closing flushes the final padded block, so without it the ciphertext would be cut short;
        // it also closes the wrapped output stream.
        output2.Close();
    }

    public Stream GetInputCryptoStream(Stream input)
    {
        var ct = _rijAlgo.CreateDecryptor(_Key, _IV);
        return new CryptoStream(input, ct, CryptoStreamMode.Read);
    }

    public Stream GetOutputCryptoStream(Stream output)
    {
        var ct = _rijAlgo.CreateEncryptor(_Key, _IV);
        return new CryptoStream(output, ct, CryptoStreamMode.Write);
    }

    public string Decrypt(string data)
    {
        var result = string.Empty;
        try
        {
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(data));
            MemoryStream ms2 = new MemoryStream();
            Decrypt(ms, ms2);
            // The bytes are decoded as ASCII, matching how Encrypt(string) encoded the plaintext.
            result = Encoding.ASCII.GetString(ms2.ToArray());
            ms.Close();
            ms2.Close();
        }
        catch (Exception ex)
        {
            // Any failure, such as invalid Base64 or a padding error, is rethrown as CPException
            // with the localized prefix plus the original message.
            throw new CPException(Localizable.Messages.ErrorWhileDecryptingData.Text + ex.Message);
        }
        return result;
    }

    public void Decrypt(string inputFilePath, string outputFilePath)
    {
        Convert(inputFilePath, outputFilePath, false);
    }

    public void Decrypt(Stream input, Stream output)
    {
        var input2 = GetInputCryptoStream(input);
        MoveData(input2, output);
        // Closing the reading CryptoStream also closes the wrapped input stream.
        input2.Close();
    }
}
