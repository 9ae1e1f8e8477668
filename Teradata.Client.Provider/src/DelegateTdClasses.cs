namespace Teradata.Client.Provider
{
    /// <summary>
    ///     Represents the method that will be invoked when a TdCloseFile event occurs.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">event status information.</param>
    public delegate void TdCloseFileEventHandler(object sender, TdFileEventArgs e);

    /// <summary>
    ///     Represents the method that will be invoked when a TdInfoMessage event occurs.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">event status information.</param>
    public delegate void TdInfoMessageEventHandler(object sender, TdInfoMessageEventArgs e);

    /// <summary>
    ///     Represents the method that will be invoked when a TdOpenFile event occurs.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">event status information.</param>
    public delegate void TdOpenFileEventHandler(object sender, TdFileEventArgs e);

    /// <summary>
    ///     Represents the method that will be invoked when a TdRowUpdated event occurs.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">event status information.</param>
    public delegate void TdRowUpdatedEventHandler(object sender, TdRowUpdatedEventArgs e);

    /// <summary>
    ///     Represents the method that will be invoked when a TdRowUpdating event occurs.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">row update status information.</param>
    public delegate void TdRowUpdatingEventHandler(object sender, TdRowUpdatingEventArgs e);



    /// <summary>
    ///     Represents the method that will be invoked when a TeraRollback event occurs.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">rollback status information.</param>
    internal delegate void TeraRollbackEventHandler(object sender, TeraRollbackEventArgs args);

}
