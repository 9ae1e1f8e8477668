namespace Teradata.Net.Security
{
    using System;

    /// <summary>The defines within this file match their corresponding types within the shared definitions area</summary>
    public sealed class PridevikDefines
    {
        //
        // Fields corresponind to the enumerated ordinal within the schema
        // are prefixed with the capitalized name 'Value'

        /// <summary>Name/Value combination for Authentication</summary>
        public const int MechanismPropertiesAuthenticationSupportedValue = 2;
        /// <summary>Name/Value combination for Authentication</summary>
        public const string MechanismPropertiesAuthenticationSupported = "AuthenticationSupported";

        /// <summary>Name/Value combination for Authorization</summary>
        public const int MechanismPropertiesAuthorizationSupportedValue = 3;
        /// <summary>Name/Value combination for Authorization</summary>
        public const string MechanismPropertiesAuthorizationSupported = "AuthorizationSupported";

        /// <summary>Name/Value combination for Single Sign On</summary>
        public const int MechanismPropertiesSingleSignOnSupportedValue = 8;
        /// <summary>Name/Value combination for Single Sign On</summary>
        public const string MechanismPropertiesSingleSignOnSupported = "SingleSignOnSupported";

        /// <summary>Name/Value combination for Mechanism being Enabled</summary>
        public const int MechanismPropertiesMechanismEnabledValue = 1;
        /// <summary>Name/Value combination for Mechanism being Enabled</summary>
        public const string MechanismPropertiesMechanismEnabled = "MechanismEnabled";

        /// <summary>Name/Value combination for Credentials from Login</summary>
        public const int MechanismPropertiesGenerateCredentialFromLogonValue = 41;
        /// <summary>Name/Value combination for Credentials from Login</summary>
        public const string MechanismPropertiesGenerateCredentialFromLogon = "GenerateCredentialFromLogon";

        /// <summary>Name/Value combination for Default Mechanism</summary>
        public const int MechanismPropertiesDefaultMechanismValue = 16;
        /// <summary>Name/Value combination for Default Mechanism</summary>
        public const string MechanismPropertiesDefaultMechanism = "DefaultMechanism";

        /// <summary>Name/Value combination for Mechanism Rank</summary>
        public const int MechanismPropertiesMechanismRankValue = 17;
        /// <summary>Name/Value combination for Mechanism Rank</summary>
        public const string MechanismPropertiesMechanismRank = "MechanismRank";

        /// <summary>Name/Value combination for Delegate Credentials</summary>
        public const int MechanismPropertiesDelegateCredentialsValue = 18;
        /// <summary>Name/Value combination for Delegate Credentials</summary>
        public const string MechanismPropertiesDelegateCredentials = "DelegateCredentials";

        /// <summary>Name/Value combination for Mutual Authentication</summary>
        public const int MechanismPropertiesMutualAuthenticationValue = 19;
        /// <summary>Name/Value combination for Mutual Authentication supported by mechanism mapping to this value</summary>
        public const string MechanismPropertiesMutualAuthentication = "MutualAuthentication";

        /// <summary>Name/Value combination for Replay Detection</summary>
        public const int MechanismPropertiesReplayDetectionValue = 20;
        /// <summary>Name/Value combination for Replay Detection</summary>
        public const string MechanismPropertiesReplayDetection = "ReplayDetection";

        /// <summary>Name/Value combination for OutOfSequence Detection</summary>
        public const int MechanismPropertiesOutOfSequenceDetectionValue = 33;
        /// <summary>Name/Value combination for OutOfSequence Detection</summary>
        public const string MechanismPropertiesOutOfSequenceDetection = "OutOfSequenceDetection";

        /// <summary>Name/Value combination for Confidentiality support desired</summary>
        public const int MechanismPropertiesConfidentialityDesiredValue = 21;
        /// <summary>Name/Value combination for Confidentiality support desired</summary>
        public const string MechanismPropertiesConfidentialityDesired = "ConfidentialityDesired";

        /// <summary>Name/Value combination for Integrity support desired</summary>
        public const int MechanismPropertiesIntegrityDesiredValue = 22;
        /// <summary>Name/Value combination for Integrity support desired</summary>
        public const string MechanismPropertiesIntegrityDesired = "IntegrityDesired";

        /// <summary>Name/Value combination for Anonymous Authentication</summary>
        public const int MechanismPropertiesAnonymousAuthenticationValue = 23;
        /// <summary>Name/Value combination for Anonymous Authentication</summary>
        public const string MechanismPropertiesAnonymousAuthentication = "AnonymousAuthentication";

        /// <summary>Name/Value combination for Mechanism Ignores Quality of Protection</summary>
        public const int MechanismPropertiesMechanismIgnoresQopValue = 111;
        /// <summary>Name/Value combination for Mechanism Ignores Quality of Protection</summary>
        public const string MechanismPropertiesMechanismIgnoresQop = "MechanismIgnoresQop";

        /// <summary>Name/Value combination for Default Negotiating Mechanism</summary>
        public const int MechanismPropertiesDefaultNegotiatingMechanismValue = 112;
        /// <summary>Name/Value combination for Default Negotiating Mechanism</summary>
        public const string MechanismPropertiesDefaultNegotiatingMechanism = "DefaultNegotiatingMechanism";

        /// <summary>Name/Value combination for Negotiation Supported</summary>
        public const int MechanismPropertiesNegotiationSupportedValue = 113;
        /// <summary>Name/Value combination for Negotiation Supported</summary>
        public const string MechanismPropertiesNegotiationSupported = "NegotiationSupported";

        /// <summary>Name/Value combination for CIBypass Support</summary>
        public const int MechanismPropertiesCIBypassSupportedValue = 129;
        /// <summary>Name/Value combination for CIBypass Support</summary>
        public const string MechanismPropertiesCIBypassSupported = "CIBypassSupported";

        /// <summary>
        /// Default constructor
        /// </summary>
        private PridevikDefines() { }
    }
}
