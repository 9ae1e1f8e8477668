namespace Teradata.Client.Provider
{
    /// <summary>
    /// Priority with which a listener is registered through TdConnection.AddStateChangingEvent.
    /// The value is passed as the short priority: 0 puts the listener at the head of the list, so
    /// it runs before the listeners added with any other value (a data reader registers with 1).
    /// </summary>
    internal enum StateChangingEventArgsFilter : short
    {
        /// <summary>
        /// The command layer that talks to the call level interface: its requests must be
        /// cancelled before the readers over them are closed, so it is called first.
        /// </summary>
        ApiCli = 0,
    }
}
