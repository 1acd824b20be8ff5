/*
 * Hashes text with SHA-256 over its UTF-8 bytes and returns upper-case hex; null input is hashed
 * as an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Calnetro.Core.Security
{
    public interface ICryptoProvider
    {
        string ComputeHash(string text);
    }

    /// <summary>SHA-256 of the UTF-8 text, as upper-case hex.</summary>
    public class CryptoProvider : ICryptoProvider
    {
        public string ComputeHash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text ?? "")));
    }
}
