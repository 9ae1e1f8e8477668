// Stand-in for the database server, for tests and the example: the server side of the TDNEGO logon
// mechanism. It reads the client's NegTokenInit and NegTokenResp tokens with the security library's
// own TDNEGO token classes, runs the server side of every offered mechanism the settings also offer
// and the stand-in has one for (StandInServer.CreateMechanism: TD2, ldap), selects the first of them,
// in the client's order, whose context is established, and answers with NegTokenResp tokens built
// from the same state classes. After that, Wrap/Unwrap go through the selected mechanism.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teradata.Net.Security;
using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security.Mechanisms;

namespace StandIn
{
    internal sealed class TdnegoServerMechanism : IServerMechanism
    {
        private readonly StandInServer _server;
        private readonly TDNEGOState _state = new TDNEGOState();
        // The server side of each mechanism still negotiating, by OID.
        private readonly Dictionary<string, IServerMechanism> _acceptors = new Dictionary<string, IServerMechanism>();
        private IServerMechanism _selected;
        private bool _initReceived;

        public TdnegoServerMechanism(StandInServer server)
        {
            _server = server;
        }

        public bool Complete => _selected != null && _selected.Complete;

        /// <summary>
        /// The user the selected mechanism authenticated; null (the logon string names the user)
        /// for one that agrees on keys only, as TD2.
        /// </summary>
        public string User => _selected?.User;

        public byte[] Step(byte[] clientToken)
        {
            if (clientToken == null)
            {
                throw new InvalidDataException("TDNEGO: no token.");
            }
            if (!_initReceived)
            {
                ReadInit(clientToken);
                _initReceived = true;
            }
            else
            {
                ReadResp(clientToken);
            }

            RunMechanisms();
            Select();
            return new TDNEGONegTokenResp(DerElement.DerClass.Private, 1, _state).GetEncoding();
        }

        /// <summary>
        /// The first token: NegTokenInit (the mechanisms with their first tokens, the negotiation
        /// state, the authentication id or the SSO flag), followed by TDNEGO's init trailer.
        /// </summary>
        private void ReadInit(byte[] token)
        {
            TDNEGONegTokenInit init = new TDNEGONegTokenInit(MechanismManager.ExtractClientToken(token), 0);
            if (init.NegMechList == null || init.NegMechList.NegMechs.Count == 0)
            {
                throw new InvalidDataException("TDNEGO: the client offers no mechanism.");
            }
            if (init.AuthId == null && init.IsSso == null)
            {
                throw new InvalidDataException("TDNEGO: the client sent neither an authentication id nor the SSO flag.");
            }
            _state.NegInfo.AuthenticationId = init.AuthId?.GetContentAsString();
            _state.NegInfo.IsSso = init.IsSso != null;
            _state.NegInfo.UserName = init.UserName?.GetContentAsString();
            _state.NegInfo.ProfileName = init.ProfileName?.GetContentAsString();
            _state.NegInfo.NegotiationStateFromPeer = init.NegState != null ? init.NegState.NegState : NegState.Incomplete;

            foreach (TDNEGONegMech negMech in init.NegMechList.NegMechs)
            {
                string oid = negMech.MechanismType.Value;
                PridevikMechanism mechanism = PridevikManager.GetMechanism(new PridevikOid(oid));
                TDNEGOMechInfo mechInfo = _state.AddMechanism(oid, mechanism != null ? mechanism.Name : oid);
                IServerMechanism acceptor;
                if (mechInfo == null)
                {
                    continue;
                }
                mechInfo.MechanismState = MechState.Available;
                mechInfo.MechanismReason = MechReason.Available;

                if (negMech.MechanismState.MechState == MechState.Rejected)
                {
                    // Rejected at the client (for instance it failed to make a first token).
                    SetState(mechInfo, MechState.Rejected, negMech.MechanismReason != null ? negMech.MechanismReason.MechReason : MechReason.NotAvailAtClient);
                }
                else if (_state.NegInfo.IsSso && (mechanism == null || !mechanism.SingleSignOnSupported))
                {
                    SetState(mechInfo, MechState.Rejected, MechReason.SsoRequired);
                }
                else if (negMech.MechToken == null)
                {
                    SetState(mechInfo, MechState.Rejected, MechReason.GssapiError);
                }
                else if (mechanism == null || mechanism.Name == "TDNEGO" || !_server.OfferedMechanisms.Contains(mechanism.Name, StringComparer.OrdinalIgnoreCase) ||
                         (acceptor = _server.CreateMechanism(mechanism.Name)) == null)
                {
                    SetState(mechInfo, MechState.Rejected, MechReason.NotAvailAtServer);
                }
                else
                {
                    _acceptors[oid] = acceptor;
                    mechInfo.InputToken = Bytes(negMech.MechToken);
                }
            }
        }

        /// <summary>
        /// A later token: NegTokenResp with the client's state of each mechanism and the next token
        /// of those still negotiating.
        /// </summary>
        private void ReadResp(byte[] token)
        {
            TDNEGONegTokenResp resp = new TDNEGONegTokenResp(token, 0);
            _state.NegInfo.NegotiationStateFromPeer = resp.NegotiationState != null ? resp.NegotiationState.NegState : NegState.Incomplete;
            if (_state.NegInfo.NegotiationStateFromPeer == NegState.Reject)
            {
                throw new InvalidDataException("TDNEGO: the client rejected the negotiation.");
            }
            if (resp.NegMechList == null)
            {
                return;
            }
            foreach (TDNEGONegMech negMech in resp.NegMechList.NegMechs)
            {
                TDNEGOMechInfo mechInfo = _state.GetMechanism(negMech.MechanismType.Value);
                if (mechInfo == null || mechInfo.MechanismState == MechState.Rejected)
                {
                    continue;
                }
                if (negMech.MechanismState.MechState == MechState.Rejected)
                {
                    SetState(mechInfo, MechState.Rejected, negMech.MechanismReason != null ? negMech.MechanismReason.MechReason : MechReason.NotAvailAtClient);
                    Release(mechInfo);
                }
                else if (negMech.MechToken != null)
                {
                    mechInfo.InputToken = Bytes(negMech.MechToken);
                }
            }
        }

        /// <summary>Answers the pending token of each mechanism still negotiating.</summary>
        private void RunMechanisms()
        {
            foreach (TDNEGOMechInfo mechInfo in _state.MechInfo)
            {
                mechInfo.OutputToken = null;
                if (mechInfo.MechanismState == MechState.Rejected || mechInfo.IsCtxEstablished || mechInfo.InputToken == null)
                {
                    continue;
                }
                try
                {
                    IServerMechanism acceptor = _acceptors[mechInfo.MechOid];
                    mechInfo.OutputToken = acceptor.Step(mechInfo.InputToken);
                    mechInfo.InputToken = null;
                    mechInfo.IsCtxEstablished = acceptor.Complete;
                }
                catch (Exception e)
                {
                    SetState(mechInfo, MechState.Rejected, MechReason.GssapiError);
                    mechInfo.GssMajorStatus = 0xD000;
                    mechInfo.GssMinorStatus = e.HResult;
                    mechInfo.GssMinorStatusText = e.Message;
                    Release(mechInfo);
                }
            }
        }

        /// <summary>
        /// Selects the first mechanism, in the client's order, whose context is established; the
        /// others are rejected. Fails the logon when every mechanism is rejected.
        /// </summary>
        private void Select()
        {
            if (_state.NegInfo.NegotiationState == NegState.Completed)
            {
                return;
            }
            bool available = false;
            foreach (TDNEGOMechInfo mechInfo in _state.MechInfo)
            {
                if (mechInfo.MechanismState != MechState.Available)
                {
                    continue;
                }
                available = true;
                if (!mechInfo.IsCtxEstablished)
                {
                    // A mechanism ranked higher by the client is still negotiating: wait for it.
                    return;
                }
                SetState(mechInfo, MechState.Selected, MechReason.DueToRank);
                _state.NegInfo.SelectedMechOid = mechInfo.MechOid;
                _state.NegInfo.NegotiationState = NegState.Completed;
                _selected = _acceptors[mechInfo.MechOid];
                foreach (TDNEGOMechInfo other in _state.MechInfo)
                {
                    if (other.MechanismState == MechState.Available)
                    {
                        SetState(other, MechState.Rejected, MechReason.DueToRank);
                        Release(other);
                    }
                }
                return;
            }
            if (!available)
            {
                _state.NegInfo.NegotiationState = NegState.Reject;
                throw new InvalidDataException("TDNEGO: no mechanism is available to both sides.");
            }
        }

        private static void SetState(TDNEGOMechInfo mechInfo, MechState state, MechReason reason)
        {
            mechInfo.MechanismState = state;
            mechInfo.MechanismReason = reason;
            mechInfo.IsMechStateChanged = true;
        }

        private void Release(TDNEGOMechInfo mechInfo)
        {
            IServerMechanism acceptor;
            if (_acceptors.TryGetValue(mechInfo.MechOid, out acceptor))
            {
                acceptor.Dispose();
                _acceptors.Remove(mechInfo.MechOid);
            }
        }

        private static byte[] Bytes(DerString value)
        {
            byte[] bytes = new byte[value.Data.Length];
            value.Data.CopyTo(bytes, 0);
            return bytes;
        }

        public byte[] Unwrap(byte[] wrapped)
        {
            if (_selected == null)
            {
                throw new InvalidDataException("TDNEGO: no mechanism selected.");
            }
            return _selected.Unwrap(wrapped);
        }

        public byte[] Wrap(byte[] clear)
        {
            return _selected?.Wrap(clear);
        }

        public void Dispose()
        {
            foreach (IServerMechanism acceptor in _acceptors.Values)
            {
                acceptor.Dispose();
            }
            _acceptors.Clear();
            _selected = null;
        }
    }
}
