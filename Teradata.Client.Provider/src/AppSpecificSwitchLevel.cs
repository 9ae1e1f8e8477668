namespace Teradata.Client.Provider
{
    /// <summary>
    ///     The trace switch levels used for logging.
    /// </summary>
    internal enum AppSpecificSwitchLevel
    {
        /// <summary>
        /// Levels rise with verbosity. A level should also enable every level below it, so the
        /// numbering must stay ascending.
        /// </summary>
        Disable = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        TraceExt = 4,
        TraceInt = 5,
        Debug = 6,
    }
}
