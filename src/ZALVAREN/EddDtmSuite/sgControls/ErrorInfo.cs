/*
 * Carries the texts that one DetailErrorView shows, plus an icon id and an availability flag, and
 * compares two instances by their texts.
 */
using System;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// Informations for DetailErrorView
    /// </summary>
    public class ErrorInfo
    {
        #region privVars

        public string Label { get; set; }

        public string IconId { get; set; }

        public string Detail { get; set; }

        public string Reason { get; set; }

        public string Action { get; set; }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public bool IsInfoAvailable { get; private set; }

        #endregion privVars

        #region constructors

        public ErrorInfo(string label, string reason, string action,
                         bool isInfoAvailable)
        {
            IconId = "";
            Label = label;
            Reason = reason;
            Action = action;
            // Detail and IconId start empty, so a view given this info hides its detail line.
            Detail = "";
            IsInfoAvailable = isInfoAvailable;
        }

        /// <summary>
        /// Creates an empty error info with default values
        /// </summary>
        public ErrorInfo()
        {
            IconId = "";
            Label = "---";
            Reason = "---";
            Action = "---";
            Detail = "";
            IsInfoAvailable = false;
        }

        /// <summary>
        /// Compares Detail, Reason, Action and Label by string value; IconId and IsInfoAvailable
        /// are ignored, and a null argument gives false.
        /// </summary>
        internal bool IsEqual(ErrorInfo errorInfo)
        {
            if (errorInfo == null) return false;
            else if (Detail != errorInfo.Detail) return false;
            else if (Reason != errorInfo.Reason) return false;
            else if (Action != errorInfo.Action) return false;
            else if (Label != errorInfo.Label) return false;
            return true;
        }

        #endregion constructors
    }
}
