using System;
using System.Text;

namespace Teradata.Net.Security.Mechanisms;
/// <summary>
/// SPNEGONameCanonicalization implements a canonicalization algorithm,  per
/// RFC-4778, that converts a Service Principal Name (SPN) into a 
/// canonical format.
/// </summary>
public sealed class SPNEGONameCanonicalization
{
    /// <summary>
    /// Creates a canonicalized representation of the specified target name.
    /// </summary>
    /// <param name="targetName">The target name to canonicalize.</param>
    /// <returns>The canonicalized version of the target name.</returns>
    public static String Canonicalize(String targetName)
    {
        // Capacity and maximum are both the input length. This holds because every branch appends
        // exactly the input's characters, with only their case changed.
        StringBuilder buffer = new StringBuilder(targetName.Length, targetName.Length);

        // Split the name into ServiceName@InstanceName and StandardRealmName
        int slash = targetName.IndexOf('/');
        int at = targetName.IndexOf('@');

        // if slash is after the at, then it is actually part of the realm
        if (slash >= 0 && at >= 0 && at < slash)
        {
            // Example: "svc@REALM/x" is handled as the service "svc@REALM" with the instance "/x",
            // lower-cased.
            at = -1;
        }
        if (slash < 0 && at < 0)
        {
            // Name is neither separated by /, or @
            buffer.Append(targetName.ToLowerInvariant());

        }
        else if (slash < 0 && at >= 0)
        {
            // Name is not separated by / but is separated by @

            // Copy the name to the left of the @ as lower case
            buffer.Append(targetName.Substring(0, at).ToLowerInvariant());
            // Copy the name to the right of the @ as is
            buffer.Append(targetName.Substring(at));


        }
        else if (slash >= 0 && at < 0)
        {
            // Name is separated by / but not @

            //Leave the service name characters alone
            buffer.Append(targetName, 0, slash);
            //Lower-case the host name of the instance.
            buffer.Append(targetName.Substring(slash).ToLowerInvariant());
        }
        else if (slash >= 0 && at >= 0)
        {
            // Name is separated by / and @

            //Leave the service name characters alone
            buffer.Append(targetName, 0, slash);
            //Lower-case the host name of the instance.
            buffer.Append(targetName.Substring(slash, at - slash).ToLowerInvariant());
            // Copy the name to the right of the @ as is
            buffer.Append(targetName.Substring(at));


        }



        // A null targetName throws at the first line. An empty name returns empty.
        return buffer.ToString();
    }

}
