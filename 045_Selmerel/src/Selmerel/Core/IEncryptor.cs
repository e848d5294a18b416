/*
 * Paired encrypt and decrypt operations for strings, file paths and streams, plus two methods that
 * return a Stream built over a given input or output stream.
 */
using System.IO;

namespace Selmerel.Core;

public interface IEncryptor
{
    string Encrypt(string input);

    string Decrypt(string input);

    void Encrypt(string inFilePath, string outFilePath);

    void Decrypt(string inFilePath, string outFilePath);

    void Encrypt(Stream input, Stream output);

    void Decrypt(Stream input, Stream output);
    
    Stream GetInputCryptoStream(Stream input);
    
    Stream GetOutputCryptoStream(Stream output);
}
