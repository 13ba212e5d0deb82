namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// The symmetric ciphers that CryptoHelper.GetSymmetricAlgorithmObject creates.
    /// </summary>
    public enum SymmetricAlgorithmType
    {
        DES,
        TripleDES,
        RC2,
        Rijndael
    }

    /// <summary>
    /// The hashes that CryptoHelper.GetHashAlgorithmObject creates.
    /// </summary>
    public enum HashAlgorithmType
    {
        CRC32,
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
}
