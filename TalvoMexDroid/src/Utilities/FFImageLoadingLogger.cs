/*
 * Sends the image-loading library's errors to the MvvmCross trace, adding the exception's stack
 * trace when one is given, and drops debug messages.
 */
using System;
using FFImageLoading.Helpers;
using MvvmCross.Platform;

namespace TalvoMex.Droid.Utilities
{
    public class FFImageLoadingLogger : IMiniLogger
    {
        public void Debug(string message)
        {
        }

        public void Error(string errorMessage)
        {
            Mvx.Trace(errorMessage);
        }

        public void Error(string errorMessage, Exception ex)
        {
            Mvx.Trace(errorMessage + "\nStackTarce : " + ex.StackTrace);
        }
    }
}
