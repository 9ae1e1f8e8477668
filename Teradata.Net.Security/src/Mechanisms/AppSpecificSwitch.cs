using System;
using System.Diagnostics;
using System.Linq;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// AppSpecificSwitch class is used to configure GalviVex debug/trace traces. <see cref="AppSpecificSwitchLevel"/>.
    /// </summary>
    public class AppSpecificSwitch : Switch
    {        
        /// <summary>
        /// Log level.
        /// </summary>
        private AppSpecificSwitchLevel _Level;

        /// <summary>
        /// AppSpecificSwitch ctor - Initializes debug/trace settings from environment variables and falls back to default values
        /// if environment variables are not set.
        /// </summary>
        /// <param name="displayName">Name of the switch</param>
        /// <param name="description">Description of the switch</param>
        public AppSpecificSwitch(string displayName, string description)
            : base(displayName, description)
        {
            string environmentValue = null;

            // prefix for reading environment variables for trace/debug.
            string tokenPrefix = "Galvivex_";

            // Reading the variable may throw SecurityException. That exception is swallowed, so
            // the switch behaves as if the variable were not set.
            try
            {
                // Read enviroment variables
                environmentValue = Environment.GetEnvironmentVariable(tokenPrefix + displayName);
            }
            catch (System.Security.SecurityException)
            {
                // Do nothing.
            }

            if (environmentValue != null)
            {
                // Enviroment variable value exists.
                int explicitSetting;
                // Parsing uses NumberStyles.Integer, so surrounding whitespace and a sign are
                // allowed. Anything that does not parse, such as "abc", disables logging instead
                // of falling back to the switch's default setting.
                if (Int32.TryParse(environmentValue, 
                                    System.Globalization.NumberStyles.Integer, 
                                    /*IFormatProvider*/ null, 
                                    out explicitSetting))
                {
                    this.Level = (AppSpecificSwitchLevel)explicitSetting;
                }
                else
                {
                    this.Level = AppSpecificSwitchLevel.Disable;
                }
            }
            else
            {
                // No environment variable override is set for trace/debug settings.
                // Use default application settings.
                this.Level = (AppSpecificSwitchLevel)this.SwitchSetting;
            }
        }
        
        /// <summary>
        /// The trace/debug level read from environment variables or default application settings.
        /// </summary>
        public AppSpecificSwitchLevel Level
        {
            get 
            { 
                return _Level; 
            }
            protected set
            {
                // The level is clamped into the range 0 to 6. For example, "-3" becomes Disable
                // and "9" becomes Debug.
                if ((int)value < 0)
                {
                    _Level = AppSpecificSwitchLevel.Disable;
                }
                else if ((int)value > 6)
                {
                    _Level = AppSpecificSwitchLevel.Debug;
                }
                else
                {
                    _Level = value;
                }
            }
        }

        /// <summary>
        /// True if ALL Logging is disabled in the client app.
        /// </summary>        
        public bool IsDisabled
        {
            get { return (AppSpecificSwitchLevel.Disable == Level); }
        }

        /// <summary>
        /// True if the <see cref="LogComponent"/> is enabled for Error logging.
        /// </summary>        
        public bool IsError
        {
            get 
            {
                // The level checks are cumulative. Any level at or above Error also reports
                // IsError, and the same holds for Info and Trace.
                return ((int)Level >= (int)AppSpecificSwitchLevel.Error); 
            }
        }

        /// <summary>
        /// True if the <see cref="LogComponent"/> is enabled for Info logging.
        /// </summary>
        public bool IsInfo
        {
            get
            {
                return ((int)Level >= (int)AppSpecificSwitchLevel.Info);
            }
        }

        /// <summary>
        /// True if the <see cref="LogComponent"/> is enabled for Trace logging.
        /// </summary>
        public bool IsTrace
        {
            get
            {
                return ((int)Level >= (int)AppSpecificSwitchLevel.Trace);
            }
        }

        /// <summary>
        /// True if the <see cref="LogComponent"/> is enabled for Debug logging.        
        /// </summary>
        public bool IsDebug
        {
            get
            {
                // Uses equality instead of >=, because Debug is the highest level that can be
                // stored after clamping.
                return (AppSpecificSwitchLevel.Debug == Level);
            }
        }
    }
}
