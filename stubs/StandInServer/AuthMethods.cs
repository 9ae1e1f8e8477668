// Stand-in for the database server, for tests and the example: the older (TD 5.1) gateway that
// ServerSettings.LegacyAuthMethods turns on. Its gateway config offers single sign-on but no PRIDEVIK
// field and no AuthMechanism parcels; the client then asks for the logon methods with an AuthMethods
// message (SsoAuthReq) and the server lists them in an SsoAuthResp: a count byte and one method code
// (WpAuthMethodTypes) per mechanism it runs. The SsoReq of the logon names the method chosen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Teradata.Client.Provider;

namespace StandIn
{
    public sealed partial class StandInServer
    {
        /// <summary>The TD 5.1 method code of each mechanism the stand-in runs that has one.</summary>
        private static readonly Dictionary<string, WpAuthMethodTypes> s_authMethodCodes = new Dictionary<string, WpAuthMethodTypes>(StringComparer.OrdinalIgnoreCase)
        {
            { "TD2", WpAuthMethodTypes.AuthTeradata },
            { "SPNEGO", WpAuthMethodTypes.AuthWinNegotiate },
        };

        /// <summary>
        /// The method codes the older gateway lists, in the order of the settings (the default
        /// first); offered mechanisms without a code are left out.
        /// </summary>
        internal byte[] AuthMethodCodes
        {
            get
            {
                return OfferedMechanisms
                    .Where(name => s_authMethodCodes.ContainsKey(name))
                    .Select(name => (byte)s_authMethodCodes[name])
                    .ToArray();
            }
        }

        /// <summary>
        /// The SSO field of the older gateway's config (PclGatewayConfig.SSO, one byte: SsoOn), in
        /// place of the PRIDEVIK field.
        /// </summary>
        internal static void LegacyGatewayFields(ParcelBuilder gateway)
        {
            gateway.UInt16(PclGatewayConfig.SSO).UInt16(5).Byte((byte)PclGatewayConfig.SsoFeature.SsoOn);
        }

        /// <summary>
        /// The server side of the method the client's SsoReq names; null when the code names none
        /// the settings offer.
        /// </summary>
        internal IServerMechanism CreateMechanism(WpAuthMethodTypes code)
        {
            string name = OfferedMechanisms.FirstOrDefault(n => s_authMethodCodes.TryGetValue(n, out WpAuthMethodTypes c) && c == code);
            return name == null ? null : CreateMechanism(name);
        }
    }

    internal sealed partial class ServerConnection
    {
        /// <summary>AuthMethods (SsoAuthReq, no body): answered with the SsoAuthResp list.</summary>
        private void HandleAuthMethods(InMessage message, Encoding encoding)
        {
            if (!_server.Settings.LegacyAuthMethods || message.Find(ParcelFlavor.SsoAuthReq) == null)
            {
                Reply(message, message.Kind, ResponseWriter.ErrorParcel(ParcelFlavor.Error, encoding, 0, 8019, "The message kind " + message.Kind + " is not supported."), ParcelBuilder.Empty(ParcelFlavor.EndRequest));
                return;
            }
            byte[] codes = _server.AuthMethodCodes;
            Reply(message, WpMessageKind.AuthMethods, new ParcelBuilder(encoding, ParcelFlavor.SsoAuthResp)
                .Byte((byte)codes.Length)
                .Bytes(codes)
                .ToArray());
        }
    }
}
