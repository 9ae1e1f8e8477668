/*
 * Defines the library's exception type, which carries a numeric error code in HResult and derives
 * a severity and a facility from its bits. Constructors that take an errorCode string parse it as
 * a decimal uint, and keep the base default HResult when parsing fails. Text given with a
 * substitution is formatted into a private StringBuilder. The Message override prefers that text
 * over the base message, then appends the code, severity and facility. Serialization stores
 * HResult under "ErrorCode" and restores it from there.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Globalization;
using System.Text;
using System.Resources;
namespace Teradata.Net.Security
{
    [Serializable]
    public class PridevikException : Exception, ISerializable
    {
        String NewLine = Environment.NewLine;
        /// <summary>
        /// Holds the text Message prefers. GetObjectData does not write it, so after
        /// deserialization it is empty and Message falls back to the base message.
        /// </summary>
        StringBuilder CompleteMessage = new StringBuilder();
        //
        // Public Constructors
        //
        public PridevikException()
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", "PridevikProgramStandards"))
        {
            uint HResultNew;
            if (uint.TryParse("PridevikProgramStandardsNumber", out HResultNew))
            {
                HResult = (int)HResultNew;
            }
        }

        public PridevikException(String message)
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", message))
        {
            uint HResultNew;
            if (uint.TryParse("PridevikProgramStandardsNumber", out HResultNew))
            {
                HResult = (int)HResultNew;
            }
        }


        public PridevikException(String message, Exception innerException)
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", message), innerException)
        {
            uint HResultNew;
            if (uint.TryParse("PridevikProgramStandardsNumber", out HResultNew))
            {
                HResult = (int)HResultNew;
            }
        }

        public PridevikException(String message, String errorCode)
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", message))
        {
            uint HResultNew;
            // uint parsing accepts the full 32-bit range, and the unchecked cast keeps the bits,
            // so "3254779905" (0xC2000001) becomes HResult -1040187391.
            if (uint.TryParse(errorCode, out HResultNew))
            {
                HResult = (int)HResultNew;
            }
            CompleteMessage.Insert(0, message);
        }

        public PridevikException(String message, String errorCode, String substitution)
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", message))
        {
            uint HResultNew;
            if (uint.TryParse(errorCode, out HResultNew))
            {
                HResult = (int)HResultNew;
            }
            // Here message is used as a composite format string, so a {0} in it is replaced by
            // substitution; the base message keeps the raw text.
            CompleteMessage.AppendFormat(message, substitution);
        }

        public PridevikException(String message, String errorCode, String substitution, Exception innerException)
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", message), innerException)
        {
            uint HResultNew;
            if (uint.TryParse(errorCode, out HResultNew))
            {
                HResult = (int)HResultNew;
            }
            CompleteMessage.AppendFormat(message, substitution);
        }


        public PridevikException(String message, String errorCode, Exception innerException)
            : base(String.Format(CultureInfo.CurrentCulture, "{0}", message), innerException)
        {
            uint HResultNew;
            if (uint.TryParse(errorCode, out HResultNew))
            {
                HResult = (int)HResultNew;
            }
            CompleteMessage.Insert(0, message);
        }
 
        //
        // Serialization Constructor
        //
        protected PridevikException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            HResult = info.GetInt32("ErrorCode");
        }
        /// <summary>
        /// These are the top two bits of HResult; for 0xC2000001, shifting by 30 leaves 3.
        /// </summary>
        public PridevikSeverityCode Severity => (PridevikSeverityCode) ((int) ((uint) HResult >> 30));

        /// <summary>
        /// These are bits 24 to 27 of HResult; for 0xC2000001, shifting by 24 gives 0xC2, and
        /// masking with 15 leaves 2.
        /// </summary>
        public PridevikFacilityCode Facility => (PridevikFacilityCode) ((int) ((uint) HResult >> 24 & 15));

        public int ErrorCode => HResult;


        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            // Severity and Facility are stored too, but the serialization constructor reads only
            // ErrorCode and recomputes them from it.
            info.AddValue("ErrorCode", HResult);
            info.AddValue("Severity", Severity);
            info.AddValue("Facility", Facility);
        }

        public override String Message
        {
            get
            {
                // Example: message "Bad token" with code 3254779905 gives "Bad token", a newline,
                // then "ErrorCode: -1040187391" followed by the severity and facility, shown by
                // their enum names or, lacking names, as 3 and 2.
                String message = String.Format(CultureInfo.CurrentCulture, "{0}ErrorCode: {1} Severity: {2} Facility: {3}", (CompleteMessage.Length > 0 ? CompleteMessage.ToString() : base.Message) + NewLine, HResult, Severity, Facility);
                return message;
            }
        }
    }
}
