// Stand-in for Microsoft.Practices.EnterpriseLibrary.ExceptionHandling: named policies run the handlers of the most specific entry and say whether to rethrow.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public interface IExceptionHandler
    {
        /// <summary>Handles the exception and returns the one passed to the next handler (usually the same).</summary>
        Exception HandleException(Exception exception, Guid handlingInstanceId);
    }

    public enum PostHandlingAction { None, NotifyRethrow }

    public class ExceptionPolicyEntry
    {
        readonly List<IExceptionHandler> _handlers;

        public ExceptionPolicyEntry(Type exceptionType, PostHandlingAction postHandlingAction, IEnumerable<IExceptionHandler> handlers)
        {
            ExceptionType = exceptionType;
            PostHandlingAction = postHandlingAction;
            _handlers = handlers.ToList();
        }

        public Type ExceptionType { get; }
        public PostHandlingAction PostHandlingAction { get; }

        /// <summary>Runs the handlers in order; returns true when the caller should rethrow.</summary>
        internal bool Handle(Exception exception)
        {
            var id = Guid.NewGuid();
            foreach (var handler in _handlers)
                exception = handler.HandleException(exception, id) ?? exception;
            return PostHandlingAction == PostHandlingAction.NotifyRethrow;
        }
    }

    public class ExceptionPolicyDefinition
    {
        readonly List<ExceptionPolicyEntry> _entries;

        public ExceptionPolicyDefinition(string policyName, IEnumerable<ExceptionPolicyEntry> entries)
        {
            PolicyName = policyName;
            _entries = entries.ToList();
        }

        public string PolicyName { get; }

        /// <summary>The entry for the exception's own type or its nearest base type; null if none.</summary>
        internal ExceptionPolicyEntry EntryFor(Type exceptionType)
        {
            for (var type = exceptionType; type != null; type = type.BaseType)
            {
                var entry = _entries.FirstOrDefault(e => e.ExceptionType == type);
                if (entry != null)
                    return entry;
            }
            return null;
        }
    }

    public class ExceptionManager
    {
        readonly Dictionary<string, ExceptionPolicyDefinition> _policies;

        public ExceptionManager(IEnumerable<ExceptionPolicyDefinition> policies)
        {
            _policies = policies.ToDictionary(p => p.PolicyName);
        }

        /// <summary>Returns true when the caller should rethrow; an exception no entry matches is rethrown.</summary>
        public bool HandleException(Exception exceptionToHandle, string policyName)
        {
            if (exceptionToHandle == null)
                throw new ArgumentNullException(nameof(exceptionToHandle));
            if (!_policies.TryGetValue(policyName, out var policy))
                throw new ArgumentException("No exception policy named '" + policyName + "'.", nameof(policyName));
            var entry = policy.EntryFor(exceptionToHandle.GetType());
            return entry == null || entry.Handle(exceptionToHandle);
        }
    }

    public static class ExceptionPolicy
    {
        static ExceptionManager _manager;

        public static void SetExceptionManager(ExceptionManager exceptionManager, bool throwIfSet = true)
        {
            if (_manager != null && throwIfSet)
                throw new InvalidOperationException("The exception manager is already set.");
            _manager = exceptionManager;
        }

        /// <summary>Forgets the exception manager (a new process in the host and the tests).</summary>
        public static void Reset()
        {
            _manager = null;
        }

        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            if (_manager == null)
                throw new InvalidOperationException("No exception manager is set.");
            return _manager.HandleException(exceptionToHandle, policyName);
        }
    }
}
