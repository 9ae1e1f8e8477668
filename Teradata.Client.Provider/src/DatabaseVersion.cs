namespace Teradata.Client.Provider
{
    /// <summary>
    ///     The release of the database a session is connected to (WpSessionContext.DbsVersion).
    ///     The value is the major release number, so (int)version is that number and releases
    ///     compare in order; an unknown or pre-12 release reads as Unknown.
    /// </summary>
    internal enum DatabaseVersion
    {
        Unknown = 0,
        V12_00 = 12,
        V13_00 = 13,
        V14_00 = 14,
        V15_00 = 15,
        V16_00 = 16,
        V17_00 = 17,
        V20_00 = 20,
    }
}
