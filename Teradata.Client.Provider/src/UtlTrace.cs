using System;
using System.Data;
using System.Globalization;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Tracing helpers: TraceException logs an exception as it is raised and hands it back, so a
    /// caller writes "throw UtlTrace.TraceException(new ...)"; the ToString overloads render
    /// values for the trace lines.
    /// </summary>
    internal static class UtlTrace
    {
        /// <summary>
        /// Logs the exception under the Exception component and returns it unchanged.
        /// </summary>
        /// <typeparam name="T">The type of the exception, kept so the caller can throw it as is.</typeparam>
        /// <param name="exception">The exception about to be thrown.</param>
        /// <returns>The same exception.</returns>
        internal static T TraceException<T>(T exception) where T : Exception
        {
            return TraceException(LogComponent.Exception, exception);
        }

        /// <summary>
        /// Logs the exception under the given component and returns it unchanged.
        /// </summary>
        /// <param name="lc">The component that raised or caught the exception.</param>
        /// <param name="exception">The exception to log.</param>
        /// <returns>The same exception.</returns>
        internal static T TraceException<T>(LogComponent lc, T exception) where T : Exception
        {
            Logger logger = Logger.Instance;
            if (logger != null && exception != null)
            {
                logger.LogError(lc, exception);

                // The errors of a TdException are logged one by one, the main error first.
                TdException tdException = exception as TdException;
                if (tdException != null)
                {
                    foreach (TdError error in tdException.Errors)
                    {
                        logger.LogError(LogComponent.TdError, error);
                    }
                }
            }
            return exception;
        }

        /// <summary>
        /// Renders bytes as hexadecimal pairs, for example "0A 1B FF". A length of 0 takes every
        /// byte from offset to the end of the array.
        /// </summary>
        internal static string ToString(byte[] bytes, int offset, int length)
        {
            if (bytes == null)
                return "null";
            if (length == 0)
                length = bytes.Length - offset;
            return BitConverter.ToString(bytes, offset, length).Replace('-', ' ');
        }

        /// <summary>
        /// Renders an array of strings as "{a, b, c}".
        /// </summary>
        internal static string ToString(string[] values)
        {
            if (values == null)
                return "null";

            StringBuilder text = new StringBuilder("{");
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                    text.Append(", ");
                text.Append(values[i] ?? "null");
            }
            return text.Append('}').ToString();
        }

        /// <summary>
        /// Renders a DataTable: its name, a line of column names, then one line a row, the values
        /// separated by tabs.
        /// </summary>
        internal static string ToString(DataTable table)
        {
            if (table == null)
                return "null";

            StringBuilder text = new StringBuilder();
            text.Append(table.TableName).Append("\r\n");
            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (i > 0)
                    text.Append('\t');
                text.Append(table.Columns[i].ColumnName);
            }
            text.Append("\r\n");
            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    if (i > 0)
                        text.Append('\t');
                    text.Append(Convert.ToString(row[i], CultureInfo.InvariantCulture));
                }
                text.Append("\r\n");
            }
            return text.ToString();
        }
    }
}
