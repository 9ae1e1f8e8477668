namespace Teradata.Client.Provider
{
    /// <summary>
    /// This gives access to the per-column type handlers, one TeraTypeBase for each column
    /// described by StatementMetadata.
    /// </summary>
    internal interface IMetadata
    {
        /// <summary>
        ///      Gets the statement meta data.
        /// </summary>
        StatementMetadata StatementMetadata { get; }

        /// <summary>
        ///      Access to the interior individual tera data types themselves.
        /// </summary>
        TeraTypeBase[] TeraTypes { get; }

    }
}
