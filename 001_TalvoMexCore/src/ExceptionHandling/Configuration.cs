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
            // Entry order follows the policy list, with the catch-all Exception entry last;
            // network failures and AggregateException get the network handler, others the generic
            // one.
            var handlers = new List<IExceptionHandler>{
                new LoggingHandler(),
                new NetworkErrorHandler()
            };

            var handlers2 = new List<IExceptionHandler>{
                new LoggingHandler(),
                new GenericErrorHandler()
            };

            var entries = new List<ExceptionPolicyEntry> {
                new ExceptionPolicyEntry(typeof(Calnetro.Core.CommonBusiness.Contract.GeoLocationException), PostHandlingAction.None, new IExceptionHandler[]{ new Calnetro.Core.ExceptionHandling.GeoLocationErrorHandler() }),
                new ExceptionPolicyEntry(typeof(AggregateException), PostHandlingAction.None, handlers),
                new ExceptionPolicyEntry(typeof(WebException), PostHandlingAction.NotifyRethrow, handlers),
                new ExceptionPolicyEntry(typeof(Exception), PostHandlingAction.NotifyRethrow, handlers2)
            };

            var defins = new List<ExceptionPolicyDefinition>();
            ExceptionPolicyDefinition defPol = new ExceptionPolicyDefinition("ExceptionPolicy", entries);
            defins.Add(defPol);
            ExceptionPolicy.SetExceptionManager(new ExceptionManager(defins), true);
        }
    }
}
