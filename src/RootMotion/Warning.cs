using UnityEngine;

namespace RootMotion
{
    /// <summary>
    /// Warning logger.
    /// </summary>
    public static class Warning
    {

        /// <summary>
        /// Logger delegate.
        /// </summary>
        public delegate void Logger(string message);

        /// <summary>
        /// If string has already been logged once it will not be logged again.
        /// </summary>
        public static bool logged;

        /// <summary>
        /// Logs the message unless a message has been logged before.
        /// </summary>
        public static void Log(string message, Logger logger, bool logInEditMode = false)
        {
            // Outside play mode nothing is logged and the flag stays unset unless logInEditMode is
            // true.
            if(!logInEditMode && !Application.isPlaying) return;

            // logged is one static flag shared by both overloads and every message. After the
            // first log, all later messages are dropped, whatever their text, until the flag is
            // reset.
            if (logged) return;

            // A null logger produces no output but still sets the flag.
            if (logger != null) logger(message);

            logged = true;
        }

        /// <summary>
        /// Logs the message with a component context. If message has been logged before it will not be logged agaiin.
        /// </summary>
        public static void Log(string message, Transform context, bool logInEditMode = false)
        {
            if(!logInEditMode && !Application.isPlaying) return;

            if (logged) return;

            Debug.LogWarning(message, context);

            logged = true;
        }
    }
}
