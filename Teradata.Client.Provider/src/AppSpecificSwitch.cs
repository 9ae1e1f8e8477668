/*
 * Holds one logging switch: a display name and description fixed at construction, an on/off flag,
 * and a level that is clamped between Disable and Debug. Each of the Error, Warning, Info,
 * TraceExt, TraceInt and Debug properties combines the flag and the level. It reports true only
 * when Enabled is set and Level is at or above the matching enum value.
 */
using System.Diagnostics;

using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    #region Support Classes

    // ************************************************************************
    //
    //  AppSpecificSwitch
    //
    /// <summary>
    /// Support Class for Teradata ADO.Net logging.
    /// 
    /// This class is a switch, ie, it stores the level of logging to be enabled.
    /// </summary>
    // ************************************************************************
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class AppSpecificSwitch
    {
        #region Private data members

        private string _displayName;
        private string _description;
        /// <summary>
        /// Level starts at the enum value numbered 0 and Enabled starts false, so every level
        /// property returns false until Enabled is set.
        /// </summary>
        private AppSpecificSwitchLevel _level = 0;
        private bool _enabled = false;

        #endregion Private data members

        #region Public properties

        
        internal string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        ///  Description Property
        /// </summary> 
        /// <value> 
        ///  Returns the description provided by the constructor.
        /// </value>
        internal string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Only the name and description are assigned here; Enabled and Level keep their defaults
        /// until a caller sets them.
        /// </summary>
        public AppSpecificSwitch(string displayName, string description)
        {
            this._displayName = displayName;
            this._description = description;
        }

        // --------------------------------------------------------------
        // Enabled property
        //
        // Whether Trace switch is enabled.
        // --------------------------------------------------------------
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        // --------------------------------------------------------------
        // Level property
        //
        // Sets/Gets the trace level.
        // --------------------------------------------------------------
        public AppSpecificSwitchLevel Level
        {
            get
            {
                return this._level;
            }
            set
            {
                // An integer cast to the enum that falls outside the range is clamped. A value
                // above Debug is stored as Debug and one below Disable is stored as Disable, so
                // the level checks below always compare against an in-range value.
                if (value < AppSpecificSwitchLevel.Disable)
                    this._level = AppSpecificSwitchLevel.Disable;
                else if (value > AppSpecificSwitchLevel.Debug)
                    this._level = AppSpecificSwitchLevel.Debug;
                else
                    this._level = value;
            }
        }

        public bool Error
        {
            get
            {
                // Both conditions must hold: a high Level has no effect while Enabled is false,
                // and Enabled with a Level below Error still reports false.
                return (_enabled) && (_level >= AppSpecificSwitchLevel.Error);
            }
        }

        public bool Warning
        {
            get
            {
                return (_enabled) && (_level >= AppSpecificSwitchLevel.Warning);
            }
        }

        public bool Info
        {
            get
            {
                return (_enabled) && (_level >= AppSpecificSwitchLevel.Info);
            }
        }

        public bool TraceExt
        {
            get
            {
                return (_enabled) && (_level >= AppSpecificSwitchLevel.TraceExt);
            }
        }

        public bool TraceInt
        {
            get
            {
                return (_enabled) && (_level >= AppSpecificSwitchLevel.TraceInt);
            }
        }

        public bool Debug
        {
            get
            {
                // Debug is the highest value Level can hold after clamping, so this is true only
                // when Level equals Debug and the switch is enabled.
                return (_enabled) && (_level >= AppSpecificSwitchLevel.Debug);
            }
        }             

        #endregion Public properties
    }

    #endregion
}
