/*
 * Maps DER-related error conditions to resource keys and reads the matching text or integers from
 * resources embedded in the executing assembly. Callers go through the single shared Instance.
 * GetString looks up a key's text for the current or a given culture and, when arguments are
 * supplied, formats them into it. GetInt32 returns a key's integer value, or 0. Each key
 * constant's value equals its name without the SKEY_ prefix, so it can be handed straight to
 * either lookup.
 */
namespace Teradata.Net.Security
{

    using System;
    using System.Globalization;
    using System.Resources;
    using System.Reflection;

    public class DerMessages
    {
        //
        // Resource keys
        //
        public const string SKEY_DerOidNotCompact = @"DerOidNotCompact";
        /// <summary>
        /// The string value, not the C# name, is the resource name searched at run time. Renaming a
        /// value without renaming the resource entry makes GetString return null for that key.
        /// </summary>
        public const string SKEY_DerOidRootArcTooBig = @"DerOidRootArcTooBig";
        public const string SKEY_DerOidSecondArcTooBig = @"DerOidSecondArcTooBig";
        public const string SKEY_DerOidTooFewArcs = @"DerOidTooFewArcs";
        public const string SKEY_DerOidTrailingDot = @"DerOidTrailingDot";
        public const string SKEY_DerOidUnTerminatedFinalArc = @"DerOidUnTerminatedFinalArc";
        public const string SKEY_DerBoolBadValue = @"DerBoolBadValue";
        public const string SKEY_DerBoolSizeError = @"DerBoolSizeError";
        public const string SKEY_DerDataSizeInvalid = @"DerDataSizeInvalid";
        public const string SKEY_DerElementClassLocked = @"DerElementClassLocked";
        public const string SKEY_DerElementClassOutOfRange = @"DerElementClassOutOfRange";
        public const string SKEY_DerElementClassUnInitialized = @"DerElementClassUnInitialized";
        public const string SKEY_DerElementsLocked = @"DerElementsLocked";
        public const string SKEY_DerElementSyntaxError = @"DerElementSyntaxError";
        public const string SKEY_DerElementTagLocked = @"DerElementTagLocked";
        public const string SKEY_DerElementTagOutOfRange = @"DerElementTagOutOfRange";
        public const string SKEY_DerElementTagUnInitialized = @"DerElementTagUnInitialized";
        public const string SKEY_DerGenericIndexedSetNotAllowed = @"DerGenericIndexedSetNotAllowed";
        public const string SKEY_DerGenericOffsetOutOfRange = @"DerGenericOffsetOutOfRange";
        public const string SKEY_DerIntegerNotCompact = @"DerIntegerNotCompact";
        public const string SKEY_DerIntegerTooLong = @"DerIntegerTooLong";
        public const string SKEY_DerOidArcTooBig = @"DerOidArcTooBig";
        public const string SKEY_DerOidContiguousDots = @"DerOidContiguousDots";
        public const string SKEY_DerOidEncodedDataTooSmall = @"DerOidEncodedDataTooSmall";
        public const string SKEY_DerOidIllegalCharacter = @"DerOidIllegalCharacter";
        public const string SKEY_DerOidLeadingDot = @"DerOidLeadingDot";
        public const string SKEY_DerOidLeadingZero = @"DerOidLeadingZero";

        /// <summary>
        /// The resource keys by use; Id holds the message keys.
        /// </summary>
        public static class Message
        {
            public static class Id
            {
                /// <summary>
                /// Id re-exposes a key under its resource name, so Message.Id.DerElementSyntaxError
                /// and SKEY_DerElementSyntaxError hold the same string and select the same
                /// resource.
                /// </summary>
                public const string DerElementSyntaxError = SKEY_DerElementSyntaxError;
            }
        }

        private System.Resources.ResourceManager _resourceManager;

        /// <summary>constructor for our class, instantiate our ResourceManager and specific members</summary>
        private DerMessages()
		{
            // Resources are looked up under this base name rather than under this class's own
            // namespace, so the embedded resource file must carry this exact name for any lookup
            // to succeed.
            string baseName = "Teradata.Net.Security.DerEncoding.DerMessages";

            this._resourceManager = new System.Resources.ResourceManager(baseName, System.Reflection.Assembly.GetExecutingAssembly());
        }

        /// <summary>Internal Instance to facilitate the retrieval of specific messages</summary>
        public static readonly DerMessages Instance = new DerMessages();

        public int GetInt32(string resourceKey)
        {
            int rtnVal = 0;
            Object obj = this._resourceManager.GetObject(resourceKey);

            // A resource stored as an int is unboxed directly. One stored as text is parsed with
            // invariant rules, so "1234" gives 1234 whatever the thread culture, while non-numeric
            // text throws FormatException. A missing key or any other stored type leaves 0.
            if (obj is int)
            {
                rtnVal = (int)obj;
            }
            else if (obj is string)
            {
                rtnVal = Convert.ToInt32(obj, CultureInfo.InvariantCulture);
            }

            return rtnVal;
        }

        /// <summary>Get String with Culture specifics</summary>
        /// <remarks>
        /// Currently the Client is the only one specific to a culture (Regional Settings of the system)
        /// This will get the appropriate message passed to the Production library.  If client is not
        /// set to a specific Culture, we will get the default message (English)
        /// </remarks>
        public string GetString(string resourceKey, params object[] parameters)
        {
            return this.GetString(resourceKey, CultureInfo.CurrentCulture, parameters);
        }

        public string GetString(string resourceKey, CultureInfo culture, params object[] parameters)
        {
            string rtnVal;

            // With no arguments the text is returned as is, so braces in it are not treated as
            // format items. With arguments, the text is picked by culture but the arguments are
            // formatted with invariant rules.
            if (parameters.Length == 0)
            {
                rtnVal = this._resourceManager.GetString(resourceKey, culture);
            }
            else
            {
                // A key with no resource yields null text here, which makes string.Format throw
                // ArgumentNullException instead of returning null as the no-argument path does.
                rtnVal = string.Format(CultureInfo.InvariantCulture, this._resourceManager.GetString(resourceKey, culture), parameters);
            }

            return rtnVal;
        }
    }
}
