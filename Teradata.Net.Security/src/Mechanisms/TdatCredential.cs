using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Parses a logon string into a NetworkCredential, plus optional authcid=, user= and profile=
    /// values.
    /// </summary>
    public class TdatCredential
    {
        NetworkCredential _NetworkCred;
        String _Authcid = null;
        String _UserName = null;
        String _ProfileName = null;
        String _PropertyData = "";

        public TdatCredential(String credential)
        {
            string upn;
            // Null or empty input maps to an empty upn, and parseUpn then returns the default
            // network credentials.
            if (String.IsNullOrEmpty(credential))
            {
                upn = "";
            }
            else
            {
                upn = retrieveUpn(credential);
            }
            // parseUpn runs before GetAuthcid, because GetAuthcid falls back to
            // NetworkCred.UserName.
            NetworkCred = this.parseUpn(upn);
            // Don't care other parts than upn in credential for calling
            // GetSspi API, so keep them unprocessed in whole credential.
            // Specific information would be parsed when creating JSON appending request and sending it to LogonService.
            if (null != credential)
            {
                _Authcid = GetAuthcid(credential);
                _UserName = GetProperty(credential, "user=");
                _ProfileName = GetProperty(credential, "profile=");
            }
        }

        public NetworkCredential NetworkCred
        {
            get
            {
                return _NetworkCred;
            }
            protected set
            {
                _NetworkCred = value;
            }
        }

        public string PropertyData
        {
            get
            {
                return _PropertyData;
            }
            protected set
            {
                _PropertyData = value;
            }
        }

        public bool IsPropertyDataPresent
        {
            get
            {
                return !(string.IsNullOrEmpty(_PropertyData));
            }
        }

        public string Authcid
        {
            get
            {
                return _Authcid;
            }
        }

        public string UserName
        {
            get
            {
                return _UserName;
            }
            protected set
            {
                _UserName = value;
            }
        }

        public string ProfileName
        {
            get
            {
                return _ProfileName;
            }
            protected set
            {
                _ProfileName = value;
            }
        }


        // Retrieve the upn by ignoring the other data in the user credential which is not acceptable under
        // current version/caller and placed the ignored data in _property.
        private string retrieveUpn(string credential)
        {
            // Removes user= and profile= fields from the credential and collects them,
            // space-separated, in PropertyData. What remains is returned as the upn.
            char quote = Char.MinValue;
            Boolean IsQuoted = false;
            bool IsDoubleQuote = false;
            int quoteStartPos = -1;
            int quoteEndPos = -1;
            string[] ignoredFields = { "user=", "profile=" };
            char[] quoteChars = { '\'', '\"' };
            StringBuilder upnBuilder = new StringBuilder(credential);

            foreach (string ignoredField in ignoredFields)
            {
                IsQuoted = false;
                IsDoubleQuote = false;
                int startPos = credential.IndexOf(ignoredField, StringComparison.CurrentCultureIgnoreCase);
                if (startPos != -1)
                {
                    // A match after position 0 counts only when a space comes before it, so a key
                    // buried inside a value is skipped.
                    if (startPos != 0)
                    {
                        startPos = credential.IndexOf(" " + ignoredField, StringComparison.CurrentCultureIgnoreCase);
                        if (startPos == -1)
                        {
                            continue;
                        }
                        startPos++;
                    }
                    // Only a quote directly after the key starts a quoted value, which then
                    // extends up to its closing quote.
                    quoteStartPos = credential.IndexOfAny(quoteChars, (startPos + ignoredField.Length));
                    if (quoteStartPos != -1 && quoteStartPos == startPos + ignoredField.Length)
                    {
                        quote = credential[quoteStartPos];
                        IsQuoted = true;
                        quoteEndPos = credential.IndexOfAny(new char[] { quote }, quoteStartPos + 1);
                        if ((IsQuoted == true) && (quoteEndPos != -1) && (quote == credential[quoteEndPos]))
                        {
                            IsDoubleQuote = true;
                        }
                    }
                    int endPos;
                    // For a quoted value the field ends after the closing quote. Otherwise it ends
                    // at the next space, or at the end of the string.
                    if (IsDoubleQuote)
                    {
                        endPos = quoteEndPos + 1;
                    }
                    else if (credential.IndexOfAny(new char[] { ' ' }, startPos) == -1)
                    {
                        endPos = credential.Length;
                    }
                    else
                    {
                        endPos = credential.IndexOfAny(new char[] { ' ' }, startPos);
                    }
                    String ignoredString = credential.Substring(startPos, endPos - startPos);
                    PropertyData = PropertyData + ignoredString + " ";
                    // The first occurrence of the text is removed, which may not be the one that
                    // was found if the same text appears earlier.
                    upnBuilder.Remove(upnBuilder.ToString().IndexOf(ignoredString), ignoredString.Length);
                    upnBuilder = new StringBuilder(upnBuilder.ToString());
                }
            }
            if (IsPropertyDataPresent)
            {
                PropertyData = PropertyData.Trim();
            }
            return upnBuilder.ToString().Trim();
        }

        /// <summary>
        /// Processes the user security profile string (upn).
        /// Note that if the credential string contains all the authcid, pasword, user, profiles
        /// these must all be stripped out and ignored for the  processing to proceed in the
        /// place in the code that calls this function.
        /// </summary>
        /// <param name="upn">User Security Profile string to parse.</param>
        /// <returns>
        /// If the upn string is empty, the default network credentials are returned.
        /// If the upn string yields no data, null is returned.
        /// Otherwise a new NetworkCredential object that contains the user name, the domain, and the password 
        /// in the user security profile string is returned.
        /// </returns>
        private NetworkCredential parseUpn(string upn)
        {
            // An empty upn returns the default network credentials, while one that unquotes to
            // nothing returns null. Callers must tell these apart.
            if (string.IsNullOrEmpty(upn))
            {
                return CredentialCache.DefaultNetworkCredentials;
            }
            upn = GetString(upn);
            // If the upn string to be processed is a length zero string
            // indicate a null credential should be used so the
            // credential passed to us is used by the API.
            if (upn.Length == 0)
            {
                return null;
            }
            // credential object that will get returned.
            NetworkCredential rslt = new NetworkCredential();
            // afterBackslash is set to true after a backslash (\) is processed, and false otherwise.
            bool afterBackslash = false;
            // The state variable indicating the type of data being collected.
            // TdatCredential.ParseState.InUserName - collecting user name
            // TdatCredential.ParseState.InDomain - collecting domain
            // TdatCredential.ParseState.InPassword - collecting password
            TdatCredential.ParseState state = TdatCredential.ParseState.InUserName;
            // The string buffer that contains the current upn data being processed.
            StringBuilder builder = new StringBuilder(upn.Length);
            // Format is user@domain@@password, or user@@password. A backslash escapes the next
            // character, and \n, \t and \b become control characters. The last character is
            // handled after the loop so that upn[scan + 1] is always in range.
            int scan = 0;
            for (; scan < upn.Length - 1; scan++)
            {
                // Set to true if the previous scan on the upn
                // detected a backslash (\).
                if (afterBackslash)
                {
                    builder.Append(upn[scan]);
                    afterBackslash = false;
                }
                // Handle the processing of the backslash (\) and set
                // afterBackslash to true if the current char is one.
                else if ('\\' == upn[scan])
                {
                    // The form of \n is reserved as an end of line special
                    // processing character.
                    if ('n' == upn[scan + 1])
                    {
                        // The backslash escapes nothing further
                        afterBackslash = false;
                        builder.Append('\n');
                        scan++;
                    }
                    // The form of \t is reserved as an tab special
                    // processing character.
                    else if ('t' == upn[scan + 1])
                    {
                        // The backslash escapes nothing further
                        afterBackslash = false;
                        builder.Append('\t');
                        scan++;
                    }
                    // The form of \b is reserved as an backspace special
                    // processing character.
                    else if ('b' == upn[scan + 1])
                    {
                        // The backslash escapes nothing further
                        afterBackslash = false;
                        builder.Append('\b');
                        scan++;
                    }
                    else afterBackslash = true;
                }
                else
                {
                    // Handle the at sign processing.
                    if ('@' == upn[scan])
                    {
                        // An at sign (@) has the following meaning depending
                        // upon its occurence during the scan of the upn string:
                        // - dual meaning that allows for an '@' to occur in
                        // the username or domain.
                        // - '@' sepatator between user name, domain, and password
                        switch (state)
                        {
                            // A single @ moves from the user name to the domain. A double @@ moves
                            // straight to the password. Example: bob@@pw gives user bob and
                            // password pw, with the domain filled in afterwards.
                            case TdatCredential.ParseState.InUserName:
                                // Found a complete user name.  Assign the collected username.
                                rslt.UserName = builder.ToString();
                                builder.Length = 0;
                                if ('@' == upn[scan + 1])
                                {
                                    scan++;
                                    state = TdatCredential.ParseState.InPassword;
                                }
                                else
                                {
                                    state = TdatCredential.ParseState.InDomain;
                                }
                                break;
                            case TdatCredential.ParseState.InDomain:
                                // Found a complete domain.  Assign the collected domain.
                                rslt.Domain = builder.ToString();
                                builder.Length = 0;
                                if ('@' == upn[scan + 1])
                                {
                                    scan++;
                                    state = TdatCredential.ParseState.InPassword;
                                }
                                break;
                            // Once in the password state, further @ characters are dropped rather
                            // than kept.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Default case - collect data of relevance.
                        builder.Append(upn[scan]);
                    }
                }
            }
            // Handle the last character in the upn string.
            char lastChar = upn[upn.Length - 1];
            // A trailing @ is dropped unless escaped. A trailing backslash is kept as a literal
            // character. A last character the loop already took in an escape or @@ is not taken again.
            if (scan < upn.Length && ('@' != lastChar || afterBackslash))
            {
                builder.Append(lastChar);
            }
            // Finish processing by processing the final data
            // based upon state setting.
            switch (state)
            {
                case TdatCredential.ParseState.InUserName:
                    // Collect the final user name.
                    rslt.UserName = builder.ToString();
                    break;
                case TdatCredential.ParseState.InDomain:
                    // Collect the final domain name.
                    rslt.Domain = builder.ToString();
                    break;
                case TdatCredential.ParseState.InPassword:
                    // Collect the final password.
                    rslt.Password = builder.ToString();
                    break;
            }
            // With no domain given, the current environment's domain is used.
            if (string.IsNullOrEmpty(rslt.Domain))
            {
                rslt.Domain = Environment.UserDomainName;
            }
            return rslt;
        }

        /// <summary>
        /// ParseState - Indicates what piece of the user
        /// security profile is currently being parsed.
        /// </summary>
        private enum ParseState
        {
            InUserName = 0,
            InDomain,
            InPassword
        }

        /// <summary>
        /// Returns the leading token of the upn. A quoted value runs to its matching close quote,
        /// where doubled quotes stand for one quote. An unquoted value stops at whitespace, a
        /// comma, or an unescaped slash. The arrays carry one extra '\0' slot that ends the scan.
        /// </summary>
        private string GetString(string upn)
        {
            if (upn == null)
            {
                return null;
            }
            char[] tmp = upn.ToCharArray();
            char[] inputCharArray = new char[tmp.Length + 1];
            char[] resultCharArray = new char[tmp.Length + 1];
            tmp.CopyTo(inputCharArray, 0);
            int inputIndex = 0;
            int resultIndex = 0;
            // Reading index 0 throws on an empty string; parseUpn only calls this with non-empty
            // input.
            if ((inputCharArray[inputIndex] == '\'') ||
                (inputCharArray[inputIndex] == '"'))
            {
                int state = 0;
                char quote = '\0';
                while (inputCharArray[inputIndex] != '\0')
                {
                    switch (state)
                    {
                        case 0:
                            state = 1;
                            quote = inputCharArray[inputIndex++];
                            break;
                        case 1:
                            if (quote == inputCharArray[inputIndex])
                            {
                                state = 2;
                            }
                            else if ((inputCharArray[inputIndex] == '/') && (inputIndex == 0))
                            {
                                state = 3;
                            }
                            else if ((inputCharArray[inputIndex] == '/') &&
                                (inputCharArray[inputIndex - 1] != '\\'))
                            {
                                state = 3;
                            }
                            else
                            {
                                resultCharArray[resultIndex++] = inputCharArray[inputIndex];
                            }
                            inputIndex++;
                            break;
                        case 2:
                            if (quote == inputCharArray[inputIndex])
                            {
                                resultCharArray[resultIndex++] = inputCharArray[inputIndex++];
                                state = 1;
                            }
                            else
                            {
                                state = 3;
                            }
                            break;
                    }
                    if (state == 3)
                    {
                        break;
                    }
                }
            }
            else
            {
                // The string contained in inputCharArray
                // is not surrounded by quotes.
                while ((inputCharArray[inputIndex] != '\0') &&
                    (inputCharArray[inputIndex] > ' ') && (inputCharArray[inputIndex] != ','))
                {
                    if (((inputCharArray[inputIndex] == '/') && (inputIndex == 0)) ||
                        ((inputCharArray[inputIndex] == '/') && (inputCharArray[inputIndex - 1] != '\\')))
                    {
                        break;
                    }
                    resultCharArray[resultIndex++] = inputCharArray[inputIndex++];
                }
            }
            // The terminator is counted and then dropped again by subtracting one from the length.
            resultCharArray[resultIndex++] = '\0';
            return (new string(resultCharArray, 0, resultIndex - 1));
        }

        /// <summary>
        /// Get authentication id from login credential.
        /// </summary>
        /// <param name="logdata">login credential for LogonService</param>
        /// <returns>authentication id</returns>
        private String GetAuthcid(String logdata)
        {
            if (string.IsNullOrEmpty(logdata))
            {
                return null;
            }
            // Unlike user= and profile=, this key is matched with case.
            int startposn = logdata.IndexOf("authcid=", StringComparison.Ordinal);
            // If no authcid in credential, then extract user as authcid.
            if ((-1 == startposn) && (null != NetworkCred))
            {
                return NetworkCred.UserName;
            }
            return GetProperty(logdata, "authcid=");
        }

        /// <summary>
        /// Returns the value after a key, cut off before the next known key that has a space in
        /// front of it. The result is trimmed and unquoted when quoted, and an empty value gives
        /// null.
        /// </summary>
        private String GetProperty(string logdata, string property)
        {
            int propertyMarkerLen = property.Length;
            int startposn = logdata.IndexOf(property, StringComparison.OrdinalIgnoreCase);
            if (-1 == startposn)
            {
                return null;
            }
            if (0 != startposn)
            {
                startposn = logdata.IndexOf(" " + property, StringComparison.OrdinalIgnoreCase);
                if (-1 == startposn)
                {
                    return null;
                }
                propertyMarkerLen++;
            }
            // Adjust the end position to point just past the end of the
            // property.  Essentially this translates to the beginning of the
            // next section (as there should probably be a blank before it..)
            // We will have to use the lengt -1 because the tail of the
            // property value is not null-terminated.
            int endposn = logdata.Length - 1;
            // Adjust the end position to point just past the end of the
            // property value.   We will take the data between the section
            // ignored and the remainder of the logdata string that we
            // were unable to determine the meaning of to be either (authcid, password, user)
            string[] posn_arr = { "authcid=", "password=", "user=", "profile=" };
            int[] posn = new int[posn_arr.Length];

            for (int scan = 0; scan < posn.Length; scan++)
            {
                posn[scan] = logdata.IndexOf(posn_arr[scan], StringComparison.OrdinalIgnoreCase);
                if (posn[scan] != 0 && posn[scan] != -1)
                {
                    posn[scan] = logdata.IndexOf(" " + posn_arr[scan], StringComparison.OrdinalIgnoreCase);
                }
                // Only provide the string up to the punctuation character (e.g. space)
                if (posn[scan] > startposn && posn[scan] < endposn)
                {
                    // endposn points at the space just before the next key, and Trim later removes
                    // it.
                    endposn = posn[scan] - 1;
                }

            }
            int propertyStart = startposn + propertyMarkerLen;
            int propertyLength = endposn - propertyStart + 1;
            string s = logdata.Substring(propertyStart, propertyLength).Trim();
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            if (s.isQuotedString())
            {
                return s.undoubleQuotedString().Trim();
            }
            else
            {
                return s;
            }
        }
    }
}
