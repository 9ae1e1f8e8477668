namespace Teradata.Net.Security.Cryptography
{
    /// <summary>
    /// Members 1 to 7 count up implicitly from CipherSuitesSet; ConfAlg restarts at 16.
    /// </summary>
    public enum DerTag
    {
        CipherSuitesSet = 1,
        CipherSuiteSet,
        QopSet,
        DefaultQopSet,
        LowQopSet,
        MediumQopSet,
        HighQopSet,
        /// <summary>
        /// The explicit 16 leaves 8 to 15 unassigned; the members after it take 17 to 22.
        /// </summary>
        ConfAlg = 16,
        IntegAlg,
        KeyExchangeAlg,
        Mode,
        Padding,
        KeyLength,
        KeyLengthP,
        /// <summary>
        /// The cipher suites list and its per-algorithm members (CipherSuites) use the set tags.
        /// </summary>
        CipherSuitesList = CipherSuitesSet,
        CipherSuite = CipherSuiteSet
    }
}
