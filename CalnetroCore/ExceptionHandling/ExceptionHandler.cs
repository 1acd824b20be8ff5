/*
 * HandleException stores a message key and a silent flag in the exception's Data, then passes the
 * exception to the Enterprise Library policy "ExceptionPolicy". The handlers configured for that
 * policy read those entries back. LoggingHandler writes the exception to standard error, and
 * GenericErrorHandler and its subclasses show a localized alert. Each handler returns the same
 * exception it got.
 */
using System;
using Calnetro.Core.CommonBusiness;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Calnetro.Core.ExceptionHandling
{
    /// <summary>
    /// Routes an exception through the "ExceptionPolicy" policy. The handlers log it and, unless silent,
    /// tell the user the text of messageKey.
    /// </summary>
    public static class ExceptionHandler
    {
        public const string MessageKey = "Calnetro.MessageKey";
        public const string Silent = "Calnetro.Silent";

        public static void HandleException(this Exception ex, string messageKey = null, bool silent = false)
        {
            // A null key is stored as well, and it replaces any key left from an earlier handling
            // of the same exception.
            ex.Data[MessageKey] = messageKey;
            ex.Data[Silent] = silent;
            ExceptionPolicy.HandleException(ex, "ExceptionPolicy");
        }
    }

    public class LoggingHandler : IExceptionHandler
    {
        public Exception HandleException(Exception exception, Guid handlingInstanceId)
        {
            Console.Error.WriteLine("[" + handlingInstanceId + "] " + exception);
            return exception;
        }
    }

    /// <summary>Shows the text of the exception's message key, or the given fallback key, in an alert.</summary>
    public class GenericErrorHandler : IExceptionHandler
    {
        readonly string _fallbackKey;

        public GenericErrorHandler() : this(null)
        {
        }

        protected GenericErrorHandler(string fallbackKey)
        {
            _fallbackKey = fallbackKey;
        }

        public Exception HandleException(Exception exception, Guid handlingInstanceId)
        {
            // A missing or non-string entry falls back. NetworkErrorHandler then uses
            // "msgConnectionError", while the plain handler gets null and shows nothing.
            var key = exception.Data[ExceptionHandler.MessageKey] as string ?? _fallbackKey;
            // Only a stored true silences the alert; a missing entry counts as not silent. If no
            // prompt is registered, nothing is shown and nothing is thrown.
            if (key != null && !(exception.Data[ExceptionHandler.Silent] is true) && Mvx.CanResolve<ICalnetroPrompt>())
            {
                var texts = new MvxLanguageBinder(Constants.Instance.GeneralNamespace, Constants.Instance.ResourceFileName);
                Mvx.Resolve<ICalnetroPrompt>().Alert(texts.GetText(key));
            }
            return exception;
        }
    }

    public class NetworkErrorHandler : GenericErrorHandler
    {
        public NetworkErrorHandler() : base("msgConnectionError")
        {
        }
    }

    /// <summary>
    /// Uses the parameterless base, so it has no fallback and alerts only when a key was passed.
    /// </summary>
    public class GeoLocationErrorHandler : GenericErrorHandler
    {
    }
}
