/*
 * Names the error conditions of the security code as resource keys and reads each condition's
 * message text and error number from resources embedded in the executing assembly. Every error key
 * comes in a pair: the plain key selects the message text, and the same name with Number appended
 * selects its number. The nested Message.ID and Message.Number classes re-expose nine of those
 * pairs. The single static Instance serves all lookups: GetString formats optional arguments into
 * the text, and GetInt32 turns the number resource into an int.
 */
namespace Teradata.Net.Security
{
    using System;
    using System.Text;
    using System.Resources;
    using System.Globalization;
    using System.Reflection;

    /// <summary>The internal errors pertaining to the .NET Security product</summary>
    public class PridevikError
    {
        /// <summary>
        /// Each value equals the constant's name without the SKEY_ prefix, and that string is the
        /// resource name looked up at run time. The value, not the C# identifier, must therefore
        /// match the embedded resource entry.
        /// </summary>
        public const string SKEY_TdatTokenInvalidCapabilities = @"TdatTokenInvalidCapabilities";
        /// <summary>
        /// The Number member of a pair is the key to pass to GetInt32. It names a separate resource
        /// holding the error number, so message text and number can be changed independently. If
        /// that resource is absent the number comes back as 0 while the message still resolves.
        /// </summary>
        public const string SKEY_TdatTokenInvalidCapabilitiesNumber = @"TdatTokenInvalidCapabilitiesNumber";
        public const string SKEY_TdatTokenInvalidMsgSubtype = @"TdatTokenInvalidMsgSubtype";
        public const string SKEY_TdatTokenInvalidMsgSubtypeNumber = @"TdatTokenInvalidMsgSubtypeNumber";
        public const string SKEY_TdatTokenInvalidMsgtype = @"TdatTokenInvalidMsgtype";
        public const string SKEY_TdatTokenInvalidMsgtypeNumber = @"TdatTokenInvalidMsgtypeNumber";
        public const string SKEY_TdatTokenInvalidQop = @"TdatTokenInvalidQop";
        public const string SKEY_TdatTokenInvalidQopNumber = @"TdatTokenInvalidQopNumber";
        public const string SKEY_TdatTokenInvalidSource = @"TdatTokenInvalidSource";
        public const string SKEY_TdatTokenInvalidSourceNumber = @"TdatTokenInvalidSourceNumber";
        /// <summary>
        /// This key's Number partner is not adjacent: SKEY_TdatTokenInvalidVersionNumber follows
        /// the version subtype and type pairs further down. A lookup depends only on the string
        /// value, not on where the constant sits.
        /// </summary>
        public const string SKEY_TdatTokenInvalidVersion = @"TdatTokenInvalidVersion";
        public const string SKEY_TdatTokenInvalidVersionMsgSubtype = @"TdatTokenInvalidVersionMsgSubtype";
        public const string SKEY_TdatTokenInvalidVersionMsgSubtypeNumber = @"TdatTokenInvalidVersionMsgSubtypeNumber";
        public const string SKEY_TdatTokenInvalidVersionMsgtype = @"TdatTokenInvalidVersionMsgtype";
        public const string SKEY_TdatTokenInvalidVersionMsgtypeNumber = @"TdatTokenInvalidVersionMsgtypeNumber";
        public const string SKEY_TdatTokenInvalidVersionNumber = @"TdatTokenInvalidVersionNumber";
        public const string SKEY_TdatTokenUnexpectedMessageType = @"TdatTokenUnexpectedMessageType";
        public const string SKEY_TdatTokenUnexpectedMessageTypeNumber = @"TdatTokenUnexpectedMessageTypeNumber";
        public const string SKEY_TdatTokenUnexpectedVersion = @"TdatTokenUnexpectedVersion";
        public const string SKEY_TdatTokenUnexpectedVersionNumber = @"TdatTokenUnexpectedVersionNumber";
        /// <summary>
        /// From here the keys carry the Pridevik prefix instead of Tdat, and each message key is
        /// immediately followed by its Number key.
        /// </summary>
        public const string SKEY_PridevikAuthenticatedContext = @"PridevikAuthenticatedContext";
        public const string SKEY_PridevikAuthenticatedContextNumber = @"PridevikAuthenticatedContextNumber";
        public const string SKEY_PridevikAuthenticationAsServer = @"PridevikAuthenticationAsServer";
        public const string SKEY_PridevikAuthenticationAsServerNumber = @"PridevikAuthenticationAsServerNumber";
        public const string SKEY_PridevikAuthenticationTokenExchange = @"PridevikAuthenticationTokenExchange";
        public const string SKEY_PridevikAuthenticationTokenExchangeNumber = @"PridevikAuthenticationTokenExchangeNumber";
        public const string SKEY_PridevikAuthenticationTokenInvalid = @"PridevikAuthenticationTokenInvalid";
        public const string SKEY_PridevikAuthenticationTokenInvalidNumber = @"PridevikAuthenticationTokenInvalidNumber";
        public const string SKEY_PridevikBadMechOid = @"PridevikBadMechOid";
        public const string SKEY_PridevikBadMechOidNumber = @"PridevikBadMechOidNumber";
        public const string SKEY_PridevikCryptBadKeysize = @"PridevikCryptBadKeysize";
        public const string SKEY_PridevikCryptBadKeysizeNumber = @"PridevikCryptBadKeysizeNumber";
        public const string SKEY_PridevikCryptExportKeysize = @"PridevikCryptExportKeysize";
        public const string SKEY_PridevikCryptExportKeysizeNumber = @"PridevikCryptExportKeysizeNumber";
        public const string SKEY_PridevikDHComputeSharedSecretKey = @"PridevikDHComputeSharedSecretKey";
        public const string SKEY_PridevikDHComputeSharedSecretKeyNumber = @"PridevikDHComputeSharedSecretKeyNumber";
        public const string SKEY_PridevikDHGeneratePrivateKey = @"PridevikDHGeneratePrivateKey";
        public const string SKEY_PridevikDHGeneratePrivateKeyNumber = @"PridevikDHGeneratePrivateKeyNumber";
        public const string SKEY_PridevikDHGeneratePublicKey = @"PridevikDHGeneratePublicKey";
        public const string SKEY_PridevikDHGeneratePublicKeyNumber = @"PridevikDHGeneratePublicKeyNumber";
        public const string SKEY_PridevikDHInvalidKeySize = @"PridevikDHInvalidKeySize";
        public const string SKEY_PridevikDHInvalidKeySizeNumber = @"PridevikDHInvalidKeySizeNumber";
        public const string SKEY_PridevikInvalidCipherSuitesEncoding = @"PridevikInvalidCipherSuitesEncoding";
        public const string SKEY_PridevikInvalidCipherSuitesEncodingNumber = @"PridevikInvalidCipherSuitesEncodingNumber";
        public const string SKEY_PridevikInvalidDerClass = @"PridevikInvalidDerClass";
        public const string SKEY_PridevikInvalidDerClassNumber = @"PridevikInvalidDerClassNumber";
        public const string SKEY_PridevikInvalidDerTag = @"PridevikInvalidDerTag";
        public const string SKEY_PridevikInvalidDerTagNumber = @"PridevikInvalidDerTagNumber";
        public const string SKEY_PridevikInvalidOperationUnwrap = @"PridevikInvalidOperationUnwrap";
        public const string SKEY_PridevikInvalidOperationUnwrapNumber = @"PridevikInvalidOperationUnwrapNumber";
        public const string SKEY_PridevikInvalidOperationWrap = @"PridevikInvalidOperationWrap";
        public const string SKEY_PridevikInvalidOperationWrapNumber = @"PridevikInvalidOperationWrapNumber";
        public const string SKEY_PridevikInvalidQOPEncoding = @"PridevikInvalidQOPEncoding";
        public const string SKEY_PridevikInvalidQOPEncodingNumber = @"PridevikInvalidQOPEncodingNumber";
        public const string SKEY_PridevikKRB5AuthenticationNotSupported = @"PridevikKRB5AuthenticationNotSupported";
        public const string SKEY_PridevikKRB5AuthenticationNotSupportedNumber = @"PridevikKRB5AuthenticationNotSupportedNumber";
        public const string SKEY_PridevikManagerMechanismNotEnabled = @"PridevikManagerMechanismNotEnabled";
        public const string SKEY_PridevikManagerMechanismNotEnabledNumber = @"PridevikManagerMechanismNotEnabledNumber";
        public const string SKEY_PridevikManagerNoMechanismManager = @"PridevikManagerNoMechanismManager";
        public const string SKEY_PridevikManagerNoMechanismManagerNumber = @"PridevikManagerNoMechanismManagerNumber";
        public const string SKEY_PridevikManagerNoMechanisms = @"PridevikManagerNoMechanisms";
        public const string SKEY_PridevikManagerNoMechanismsNumber = @"PridevikManagerNoMechanismsNumber";
        public const string SKEY_PridevikManagerNoMechProperties = @"PridevikManagerNoMechProperties";
        public const string SKEY_PridevikManagerNoMechPropertiesNumber = @"PridevikManagerNoMechPropertiesNumber";
        public const string SKEY_PridevikMergeTreeEmpty = @"PridevikMergeTreeEmpty";
        public const string SKEY_PridevikMergeTreeEmptyNumber = @"PridevikMergeTreeEmptyNumber";
        public const string SKEY_PridevikNoBlowfish = @"PridevikNoBlowfish";
        public const string SKEY_PridevikNoBlowfishNumber = @"PridevikNoBlowfishNumber";
        public const string SKEY_PridevikNotInitialized = @"PridevikNotInitialized";
        public const string SKEY_PridevikNotInitializedNumber = @"PridevikNotInitializedNumber";
        public const string SKEY_PridevikNTAuthenticationTokenNotSupported = @"PridevikNTAuthenticationTokenNotSupported";
        public const string SKEY_PridevikNTAuthenticationTokenNotSupportedNumber = @"PridevikNTAuthenticationTokenNotSupportedNumber";
        public const string SKEY_PridevikParseBadLibraryPath = @"PridevikParseBadLibraryPath";
        public const string SKEY_PridevikParseBadLibraryPathNumber = @"PridevikParseBadLibraryPathNumber";
        public const string SKEY_PridevikParseIllegalBooleanAttribute = @"PridevikParseIllegalBooleanAttribute";
        public const string SKEY_PridevikParseIllegalBooleanAttributeNumber = @"PridevikParseIllegalBooleanAttributeNumber";
        public const string SKEY_PridevikParseLibraryPathNull = @"PridevikParseLibraryPathNull";
        public const string SKEY_PridevikParseLibraryPathNullNumber = @"PridevikParseLibraryPathNullNumber";
        public const string SKEY_PridevikParseNoObjectInstance = @"PridevikParseNoObjectInstance";
        public const string SKEY_PridevikParseNoObjectInstanceNumber = @"PridevikParseNoObjectInstanceNumber";
        public const string SKEY_PridevikParseSchemaPathNull = @"PridevikParseSchemaPathNull";
        public const string SKEY_PridevikParseSchemaPathNullNumber = @"PridevikParseSchemaPathNullNumber";
        public const string SKEY_PridevikParseStartingElementNotFound = @"PridevikParseStartingElementNotFound";
        public const string SKEY_PridevikParseStartingElementNotFoundNumber = @"PridevikParseStartingElementNotFoundNumber";
        public const string SKEY_PridevikParseStartingElementNull = @"PridevikParseStartingElementNull";
        public const string SKEY_PridevikParseStartingElementNullNumber = @"PridevikParseStartingElementNullNumber";
        public const string SKEY_PridevikParseXmlError = @"PridevikParseXmlError";
        public const string SKEY_PridevikParseXmlErrorNumber = @"PridevikParseXmlErrorNumber";
        public const string SKEY_PridevikProgramError = @"PridevikProgramError";
        public const string SKEY_PridevikProgramErrorNumber = @"PridevikProgramErrorNumber";
        public const string SKEY_PridevikProgramStandards = @"PridevikProgramStandards";
        public const string SKEY_PridevikProgramStandardsNumber = @"PridevikProgramStandardsNumber";
        public const string SKEY_PridevikSmbHeaderExpected = @"PridevikSmbHeaderExpected";
        public const string SKEY_PridevikSmbHeaderExpectedNumber = @"PridevikSmbHeaderExpectedNumber";
        public const string SKEY_PridevikSpnegoAuthenticationInappropriate = @"PridevikSpnegoAuthenticationInappropriate";
        public const string SKEY_PridevikSpnegoAuthenticationInappropriateNumber = @"PridevikSpnegoAuthenticationInappropriateNumber";
        public const string SKEY_PridevikSpnegoLogDataCapabilityNotSupported = @"PridevikSpnegoLogDataCapabilityNotSupported";
        public const string SKEY_PridevikSpnegoLogDataCapabilityNotSupportedNumber = @"PridevikSpnegoLogDataCapabilityNotSupportedNumber";
        public const string SKEY_PridevikTdatAssemblyCouldNotCreateInstance = @"PridevikTdatAssemblyCouldNotCreateInstance";
        public const string SKEY_PridevikTdatAssemblyCouldNotCreateInstanceNumber = @"PridevikTdatAssemblyCouldNotCreateInstanceNumber";
        public const string SKEY_PridevikTdatAssemblyCreateInstanceFailed = @"PridevikTdatAssemblyCreateInstanceFailed";
        public const string SKEY_PridevikTdatAssemblyCreateInstanceFailedNumber = @"PridevikTdatAssemblyCreateInstanceFailedNumber";
        public const string SKEY_PridevikTdatAssemblyLoadfromFailed = @"PridevikTdatAssemblyLoadfromFailed";
        public const string SKEY_PridevikTdatAssemblyLoadfromFailedNumber = @"PridevikTdatAssemblyLoadfromFailedNumber";
        public const string SKEY_PridevikTdatAssemblyNoAssembliesAdded = @"PridevikTdatAssemblyNoAssembliesAdded";
        public const string SKEY_PridevikTdatAssemblyNoAssembliesAddedNumber = @"PridevikTdatAssemblyNoAssembliesAddedNumber";
        public const string SKEY_PridevikTdatAssemblyResourceNotFound = @"PridevikTdatAssemblyResourceNotFound";
        public const string SKEY_PridevikTdatAssemblyResourceNotFoundNumber = @"PridevikTdatAssemblyResourceNotFoundNumber";
        public const string SKEY_PridevikUnauthenticatedContext = @"PridevikUnauthenticatedContext";
        public const string SKEY_PridevikUnauthenticatedContextNumber = @"PridevikUnauthenticatedContextNumber";
        public const string SKEY_PridevikUnknownCryptAlg = @"PridevikUnknownCryptAlg";
        public const string SKEY_PridevikUnknownCryptAlgNumber = @"PridevikUnknownCryptAlgNumber";
        public const string SKEY_PridevikUnknownHash = @"PridevikUnknownHash";
        public const string SKEY_PridevikUnknownHashNumber = @"PridevikUnknownHashNumber";
        public const string SKEY_PridevikUnknownMode = @"PridevikUnknownMode";
        public const string SKEY_PridevikUnknownModeNumber = @"PridevikUnknownModeNumber";
        public const string SKEY_PridevikUnknownPadding = @"PridevikUnknownPadding";
        public const string SKEY_PridevikUnknownPaddingNumber = @"PridevikUnknownPaddingNumber";
        public const string SKEY_PridevikUnSupportedQop = @"PridevikUnSupportedQop";
        public const string SKEY_PridevikUnSupportedQopNumber = @"PridevikUnSupportedQopNumber";
        public const string SKEY_PridevikUnwrapIntegrityError = @"PridevikUnwrapIntegrityError";
        public const string SKEY_PridevikUnwrapIntegrityErrorNumber = @"PridevikUnwrapIntegrityErrorNumber";
        public const string SKEY_PridevikValidateBaseTreeEmpty = @"PridevikValidateBaseTreeEmpty";
        public const string SKEY_PridevikValidateBaseTreeEmptyNumber = @"PridevikValidateBaseTreeEmptyNumber";
        public const string SKEY_PridevikValidateTreeEmpty = @"PridevikValidateTreeEmpty";
        public const string SKEY_PridevikValidateTreeEmptyNumber = @"PridevikValidateTreeEmptyNumber";
        /// <summary>
        /// These last pairs sit outside the alphabetical run of the Pridevik keys. Their position
        /// has no effect, since each key is resolved only by its string value.
        /// </summary>
        public const string SKEY_PridevikUnknownHmac = @"PridevikUnknownHmac";
        public const string SKEY_PridevikUnknownHmacNumber = @"PridevikUnknownHmacNumber";
        public const string SKEY_PridevikSpnegoIncompatibleServer = @"PridevikSpnegoIncompatibleServer";
        public const string SKEY_PridevikSpnegoIncompatibleServerNumber = @"PridevikSpnegoIncompatibleServerNumber";
        public const string SKEY_PridevikCIBypassFail = @"PridevikCIBypassFail";
        public const string SKEY_PridevikCIBypassFailNumber = @"PridevikCIBypassFailNumber";
        public const string SKEY_PridevikConfIntegNotAvailable = @"PridevikConfIntegNotAvailable";
        public const string SKEY_PridevikConfIntegNotAvailableNumber = @"PridevikConfIntegNotAvailableNumber";

        /// <summary>
        /// The resource keys by use: ID holds the message keys, Number the keys of their numbers.
        /// </summary>
        public static class Message
        {
            /// <summary>
            /// ID holds message keys for GetString. Each constant is assigned from the SKEY_
            /// constant of the same name, so either spelling selects the same resource.
            /// </summary>
            public static class ID
            {
                public const string PridevikAuthenticationTokenExchange = SKEY_PridevikAuthenticationTokenExchange;
                public const string PridevikAuthenticationTokenInvalid = SKEY_PridevikAuthenticationTokenInvalid;
                public const string PridevikKRB5AuthenticationNotSupported = SKEY_PridevikKRB5AuthenticationNotSupported;
                public const string PridevikNTAuthenticationTokenNotSupported = SKEY_PridevikNTAuthenticationTokenNotSupported;
                public const string PridevikProgramError = SKEY_PridevikProgramError;
                public const string PridevikSpnegoIncompatibleServer = SKEY_PridevikSpnegoIncompatibleServer;
                public const string TdatTokenInvalidSource = SKEY_TdatTokenInvalidSource;
                public const string TdatTokenInvalidVersionMsgSubtype = SKEY_TdatTokenInvalidVersionMsgSubtype;
                public const string TdatTokenUnexpectedMessageType = SKEY_TdatTokenUnexpectedMessageType;
            }

            /// <summary>
            /// Number holds the matching number keys for GetInt32, one for each ID entry and in the
            /// same order. A caller fetches an error's text and number with parallel names, e.g.
            /// GetString(Message.ID.PridevikProgramError) and
            /// GetInt32(Message.Number.PridevikProgramErrorNumber).
            /// </summary>
            public static class Number
            {
                public const string PridevikAuthenticationTokenExchangeNumber = SKEY_PridevikAuthenticationTokenExchangeNumber;
                public const string PridevikAuthenticationTokenInvalidNumber = SKEY_PridevikAuthenticationTokenInvalidNumber;
                public const string PridevikKRB5AuthenticationNotSupportedNumber = SKEY_PridevikKRB5AuthenticationNotSupportedNumber;
                public const string PridevikNTAuthenticationTokenNotSupportedNumber = SKEY_PridevikNTAuthenticationTokenNotSupportedNumber;
                public const string PridevikProgramErrorNumber = SKEY_PridevikProgramErrorNumber;
                /// <summary>
                /// This member's name lacks the Number suffix used by its neighbours, but its value
                /// is the number key SKEY_PridevikSpnegoIncompatibleServerNumber.
                /// Message.Number.PridevikSpnegoIncompatibleServer and
                /// Message.ID.PridevikSpnegoIncompatibleServer therefore share a name yet select
                /// different resources.
                /// </summary>
                public const string PridevikSpnegoIncompatibleServer = SKEY_PridevikSpnegoIncompatibleServerNumber;
                public const string TdatTokenInvalidSourceNumber = SKEY_TdatTokenInvalidSourceNumber;
                public const string TdatTokenInvalidVersionMsgSubtypeNumber = SKEY_TdatTokenInvalidVersionMsgSubtypeNumber;
                public const string TdatTokenUnexpectedMessageTypeNumber = SKEY_TdatTokenUnexpectedMessageTypeNumber;
            }
        }

        /// <summary>
        /// Set once in the private constructor and only read afterwards, so every lookup through
        /// Instance shares one ResourceManager and the resource sets it caches.
        /// </summary>
        private System.Resources.ResourceManager _resourceManager;

        /// <summary>constructor for our class, instantiate our ResourceManager and specific members</summary>
        private PridevikError()
		{
            // The base name must equal the embedded resource's full name without the culture
            // suffix and the .resources extension. Satellite resources for other cultures are
            // found from the same name, falling back to the neutral resources when a culture has
            // none.
            string baseName = "Teradata.Net.Security.PridevikError";

            // GetExecutingAssembly returns the assembly that contains this class, so the resources
            // must be embedded there and not in the assembly of whoever calls Instance.
            this._resourceManager = new System.Resources.ResourceManager(baseName, System.Reflection.Assembly.GetExecutingAssembly());
        }

        /// <summary>Internal Instance to facilitate the retrieval of specific messages</summary>
        public static readonly PridevikError Instance = new PridevikError();

        /// <summary>
        /// Get the numeric equivalent of the error message - if available.
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <returns>Numeric translation of error message as int</returns>
        /// <remarks>
        /// Not all error keys returned will have a corresponding numeric value.
        /// This will be a return of 0 value equating to no message number.
        /// </remarks>
        public int GetInt32(string resourceKey)
        {
            // 0 stays the result when GetObject finds nothing under the key, which it reports as
            // null, and also when the stored value is neither int nor string.
            int rtnVal = 0;
            // GetObject without a culture argument uses the current UI culture, so a
            // culture-specific resource set can supply a different number than the neutral one.
            Object obj = this._resourceManager.GetObject(resourceKey);

            if (obj is int)
            {
                // A value stored as int is unboxed without any conversion.
                rtnVal = (int)obj;
            }
            else if (obj is string)
            {
                // Text such as "1234" or " 42 " is parsed with invariant rules into 1234 or 42.
                // Text that is not a whole number within Int32 range throws FormatException or
                // OverflowException to the caller rather than returning 0.
                rtnVal = Convert.ToInt32(obj, CultureInfo.InvariantCulture);
            }

            // The parsed value is not range-checked, so a negative number resource is returned as
            // is.
            return rtnVal;
        }

        /// <summary>Get String with Culture specifics</summary>
        /// <remarks>
        /// For proper messaging this will return the appropriate culture specific string if available.
        /// In the event that the culture is not available the default (English) will be generated.
        /// </remarks>
        public string GetString(string resourceKey, params object[] parameters)
        {
            // CurrentCulture, not CurrentUICulture, is passed here. The regional setting of the
            // calling thread therefore decides which culture's message text is tried, while
            // GetInt32 goes by the UI culture.
            return this.GetString(resourceKey, CultureInfo.CurrentCulture, parameters);
        }

        /// <summary>Get String with Culture specifics</summary>
        /// <remarks>
        /// For proper messaging this will return the appropriate culture specific string if available.
        /// In the event that the culture is not available the default (English) will be generated.
        /// </remarks>
        public string GetString(string resourceKey, CultureInfo culture, params object[] parameters)
        {
            string rtnVal;

            // A caller that supplies no arguments gets an empty params array, and the resource
            // text comes back untouched. Literal braces in a message survive only on this path;
            // any argument sends the text through string.Format.
            if (parameters.Length == 0)
            {
                // The culture is passed explicitly, so a caller can request a language other than
                // the thread's. Keys missing for that culture fall back to the neutral resources.
                rtnVal = this._resourceManager.GetString(resourceKey, culture);
            }
            else
            {
                // The message text is chosen by culture, but the arguments are formatted with
                // invariant rules, so a number argument 1234.5 appears as 1234.5 under every
                // culture. If the key has no resource, the text is null and string.Format throws
                // ArgumentNullException. A placeholder index beyond the supplied arguments throws
                // FormatException.
                rtnVal = string.Format(CultureInfo.InvariantCulture, this._resourceManager.GetString(resourceKey, culture), parameters);
            }

            return rtnVal;
        }
    }
}
