using System;
using System.Collections.Generic;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Session of the signed-in user: who it is, the user's session flags and the open
    /// measurement points. Its log forwards to the error logger.
    /// </summary>
    public class CurrentUserEnvironment
    {
        /// <summary>
        /// The signed-in user.
        /// </summary>
        public User CurrentUser { get; set; }

        /// <summary>
        /// Id of the signed-in user, 0 when nobody is signed in.
        /// </summary>
        public int CurrentUserId => CurrentUser != null ? CurrentUser.UserID : 0;

        public bool IsCollabMode { get; set; }

        public bool HideWaitFormMotD { get; set; }

        /// <summary>
        /// Whether measurement points are written; null until it has been read from the settings.
        /// </summary>
        public bool? SetMeasurementPoints { get; set; }

        /// <summary>
        /// Measurement points started but not yet ended in this session.
        /// </summary>
        public List<MeasurementPoint> MeasurementPoints { get; } = new List<MeasurementPoint>();

        public float UserProtocollViewZoomFactor { get; set; } = 1f;

        public void Log(ErrorLogLevel aLevel, object aSender, string aMessage, Exception aException = null)
        {
            ErrorLogger.StaticLogger.Log(aLevel, aSender, $"(User {CurrentUserId}) {aMessage}", aException);
        }
    }
}
