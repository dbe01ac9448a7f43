namespace ZALNENOR.Rsa
{
    /// <summary>
    /// Key size of the RSA key in bits.
    /// </summary>
    public enum ERsaStrength
    {
        cRsa2048 = 2048,
    }
}
