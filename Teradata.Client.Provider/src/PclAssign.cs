namespace Teradata.Client.Provider
{
    /// <summary>
    /// Assign parcel, the first parcel of a logon: it asks the gateway for a session number. Same
    /// layout as the Logon parcel: the extended-object-names byte, then the user name to the end
    /// of the body. The user name is empty when the logon mechanism authenticates the user
    /// itself.
    /// </summary>
    internal sealed class PclAssign : PclLogon
    {
        public PclAssign(string userId, bool eonResponseMode)
            : base(ParcelFlavor.Assign, userId, eonResponseMode)
        {
        }
    }
}
