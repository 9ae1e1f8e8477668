/*
 * Delegate signature for handlers of info-message events that carry TdInfoMessageEventArgs.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public delegate void TdInfoMessageEventHandler(object sender, TdInfoMessageEventArgs e);        
}
