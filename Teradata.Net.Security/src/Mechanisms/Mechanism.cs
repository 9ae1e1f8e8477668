/*
 * Builds the defaults of one security mechanism from its configuration element. The constructor
 * goes through every attribute of the element's MechProperties child and turns "yes" and "no" into
 * booleans. It assigns each known key to the matching property of the PridevikMechanism base, and
 * then takes Oid and Name from the element's own attributes. The two Qop mapping overrides read
 * MechanismIgnoresQop, so they follow the configuration only after the constructor has set it.
 */
using System;
using System.Collections.Generic;
using Teradata.Net.Security.Cryptography;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Mechanism defaults read from the MechProperties of a mechanism configuration element.
    /// </summary>
    public class Mechanism : PridevikMechanism
    {
        /// <summary>
        /// Sets nothing, so every property keeps whatever value the base type gives it.
        /// </summary>
        public Mechanism() 
        { }

        public Mechanism(ElementToObjectMap mechanismElement)
        {
            // The element must have a MechProperties child, because the loop below enumerates its
            // attributes without a null check.
            ElementToObjectMap mechProperties = mechanismElement.LocateElement("MechProperties");
            foreach (KeyValuePair<string, string> pair in mechProperties.GetAttributes)
            {
                bool boolValue;
                // The match is case-sensitive: only "yes" gives true, so "Yes", "true" or any
                // other text counts as false, the same as "no".
                if (pair.Value == "no")
                {
                    boolValue = false;
                }
                else if (pair.Value == "yes")
                {
                    boolValue = true;
                }
                else
                {
                    boolValue = false;
                }

                // Keys not listed here are ignored, and the properties they name keep their
                // earlier values.
                switch (pair.Key)
                {
                    case "AuthenticationSupported":
                        this.AuthenticationSupported = boolValue;
                        break;
                    case "AuthorizationSupported":
                        this.AuthorizationSupported = boolValue;
                        break;
                    case "SingleSignOnSupported":
                        this.SingleSignOnSupported = boolValue;
                        break;
                    case "MechanismEnabled":
                        this.Enabled = boolValue;
                        break;
                    case "DefaultMechanism":
                        this.DefaultMechanism = boolValue;
                        break;
                    case "MechanismRank":
                        // The rank uses the raw text, not boolValue, so "3" gives 3. Non-numeric
                        // text makes Convert.ToInt32 throw a FormatException, which ends the
                        // constructor.
                        this.Ranking = Convert.ToInt32(pair.Value);
                        break;
                    case "GenerateCredentialFromLogon":
                        this.GenerateCredentialFromLogon = boolValue;
                        break;
                    case "AnonymousAuthentication":
                        this.DefaultAnonymity = boolValue;
                        break;
                    case "DelegateCredentials":
                        this.DefaultDelegation = boolValue;
                        break;
                    case "ConfidentialityDesired":
                        this.DefaultEncryption = boolValue;
                        break;
                    case "MutualAuthentication":
                        this.DefaultMutualAuthentication = boolValue;
                        break;
                    case "ReplayDetection":
                        this.DefaultReplayDetection = boolValue;
                        break;
                    case "OutOfSequenceDetection":
                        this.DefaultSequenceDetection = boolValue;
                        break;
                    case "IntegrityDesired":
                        this.DefaultSigning = boolValue;
                        break;
                    case "MechanismIgnoresQop":
                        this.MechanismIgnoresQop = boolValue;
                        break;
                    case "DefaultNegotiatingMechanism":
                        this.DefaultNegotiatingMechanism = boolValue;
                        break;
                    case "NegotiationSupported":
                        this.NegotiationSupported = boolValue;
                        break;
                    case "CIBypassSupported":
                        this.CIBypassSupported = boolValue;
                        break;
                }
            }

            // The Oid and the name come from the mechanism element itself, not from
            // MechProperties.
            string oidString = mechanismElement.GetAttributeValue("ObjectId");
            this.Oid = new PridevikOid(oidString, "TODO");
            this.Name = mechanismElement.GetAttributeValue("MechanismName");
        }

      public override int MapQopStringToInt(string QopString)
      {
          // When the mechanism ignores Qop, every string maps to 0; otherwise the global map
          // decides.
          return MechanismIgnoresQop 
            ? 0 
            : MechQopGlobalQopMap.QopStringToInt(QopString);
      }

      public override string MapQopIntToString(int QopInt)
      {
          // If the mechanism ignores the qop value then we should return the value "Default"
          // to the driver.
          return MechanismIgnoresQop 
            ? "Default" 
            : MechQopGlobalQopMap.QopIntToString(QopInt);
      }
    }
}
