namespace Teradata.Client.Provider
{
    using System;

    /// <summary>
    ///     This enumeration represents the source languages. Used by External Routines.
    /// </summary>
    public enum SourceLanguage
    {
        /// <summary>
        /// Unknown must stay the last member of SourceLanguage.
        /// </summary>
        NotSupplied, // 'QB' = nothing was supplied, use defaults
        C,           // '0C' = C language
        CPlusPlus,   // '0P' = C++ language
        Java,        // '0J' = Java language
        Unknown      // leave this for last entry in the list
    }

    /// <summary>
    ///     This enumeration represents the file types. Used by External Routines.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Unknown must stay the last member of FileType.
        /// </summary>
        NotSupplied, // 'QB' = nothing was supplied, use defaults
        Source,      // '0F' = source program file
        Include,     // '0I' = include file
        Object,      // '0O' = macro object file
        Unknown      // leave this for last entry in the list
    }

    /// <summary>
    /// Values are explicit byte codes, not ordinals, so reordering members does not change them.
    /// None is 0.
    /// </summary>
    public enum GeneratedDataBehavior : byte
    {
        IdentityColumn = 67,
        AllColumns     = 82,
        None = 0,
        // 'D', as WpLanHeader.WpTxMode.Default: the request follows the session's transaction
        // mode. Sent with the segments of a multi-segment (stored procedure) request.
        TransactionMode = 68,

    }
}
