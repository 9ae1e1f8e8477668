// Stand-in for the database server, for tests and the example: the server side of a logon mechanism, as
// the connection drives it through the Assign / Sso token exchange and the encrypted Connect message.
using System;

namespace StandIn
{
    internal interface IServerMechanism : IDisposable
    {
        /// <summary>Takes the client's token and returns the server's answer (null: no token).</summary>
        byte[] Step(byte[] clientToken);

        /// <summary>True once the exchange has authenticated the client.</summary>
        bool Complete { get; }

        /// <summary>The user the mechanism authenticated; null when the logon string names the user.</summary>
        string User { get; }

        /// <summary>Unwraps a message the client protected with the negotiated context.</summary>
        byte[] Unwrap(byte[] wrapped);

        /// <summary>
        /// Protects a reply to a protected message with the negotiated context; null when the
        /// mechanism has no context for it (the reply then goes in clear).
        /// </summary>
        byte[] Wrap(byte[] clear);
    }
}
