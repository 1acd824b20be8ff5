/*
 * Builds one Enterprise Library exception policy, "ExceptionPolicy", and installs it globally.
 * Each entry maps an exception type to a post-handling action and a handler chain. The network and
 * generic chains both log before running their error handler.
 */
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using System;
using System.Collections.Generic;
using System.Net;
using Calnetro.Core.ExceptionHandling;

namespace TalvoMex.Core.ExceptionHandling
{
    public class Configuration
    {
        public static void Configure()
        {
            var networkHandlers = new List<IExceptionHandler>{
                new LoggingHandler(),
                new NetworkErrorHandler()
            };

            var genericHandlers = new List<IExceptionHandler>{
                new LoggingHandler(),
                new GenericErrorHandler()
            };

            // The entry for the closest type in an exception's inheritance chain applies, so
            // Exception covers anything not listed. None ends handling there, while NotifyRethrow
            // tells the caller to rethrow. So an AggregateException is only handled, but a
            // WebException is handled and then rethrown.
            var entries = new List<ExceptionPolicyEntry> {
                new ExceptionPolicyEntry(typeof(Calnetro.Core.CommonBusiness.Contract.GeoLocationException), PostHandlingAction.None, new IExceptionHandler[]{ new Calnetro.Core.ExceptionHandling.GeoLocationErrorHandler() }),
                new ExceptionPolicyEntry(typeof(AggregateException), PostHandlingAction.None, networkHandlers),
                new ExceptionPolicyEntry(typeof(WebException), PostHandlingAction.NotifyRethrow, networkHandlers),
                new ExceptionPolicyEntry(typeof(Exception), PostHandlingAction.NotifyRethrow, genericHandlers)
            };

            var definitions = new List<ExceptionPolicyDefinition>();
            ExceptionPolicyDefinition definition = new ExceptionPolicyDefinition("ExceptionPolicy", entries);
            definitions.Add(definition);
            ExceptionPolicy.SetExceptionManager(new ExceptionManager(definitions), true);
        }
    }
}
