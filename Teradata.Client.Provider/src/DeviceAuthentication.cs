namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents the method that will be invoked to periodically send or receive device authentication messages.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Device authentication message information.</param>
    public delegate void DeviceAuthenticationMessageEventHandler(object sender, DeviceAuthenticationMessageEventArgs e);

    /// <summary>
    /// Represents the method that will be invoked to periodically send or receive device authentication messages.
    /// </summary>
    /// <param name="e">The source of the event.</param>
    internal delegate void DeviceAuthCallback(DeviceAuthenticationMessageEventArgs e);
}
