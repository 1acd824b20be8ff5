/*
 * Shared building blocks for the app. ICalnetroPrompt declares confirm and alert calls, and
 * AlneliaTimer wraps a System.Threading.Timer that callers can start again or stop. The rest are
 * DTOs, marker contracts and a file-path contract. BaseDao reaches the database through the global
 * Resolver, so Resolver.CurrentResolver must be set before any DAO opens a connection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calnetro.Core.CommonBusiness
{
    public interface ICalnetroPrompt
    {
        bool IsShown { get; }
        Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel");
        void Alert(string message, Action done = null, string title = "", string okButton = "OK");
        Task AlertAsync(string message, string title = "", string okButton = "OK");
    }

    /// <summary>Calls back every interval once started, or only once when runOnce is set.</summary>
    public class AlneliaTimer
    {
        readonly TimeSpan _interval;
        readonly Action _callback;
        readonly bool _runOnce;
        /// <summary>
        /// Null until Start runs and again after Stop, so an instance holds at most one live timer.
        /// </summary>
        Timer _timer;

        public AlneliaTimer(TimeSpan interval, Action callback, bool runOnce)
        {
            _interval = interval;
            _callback = callback;
            _runOnce = runOnce;
        }

        public AlneliaTimer Start()
        {
            // A second Start disposes the running timer first; without this the old one would keep
            // firing alongside the new one.
            Stop();
            // The first call comes after _interval, then every _interval unless runOnce disables
            // repeats. Example: with 5 s, calls come at 5, 10, 15 s…; with runOnce, only at 5 s.
            // Callbacks run on thread-pool threads.
            _timer = new Timer(_ => _callback(), null, _interval, _runOnce ? Timeout.InfiniteTimeSpan : _interval);
            // Returning this lets construction and start chain as new AlneliaTimer(...).Start().
            return this;
        }

        public void Stop()
        {
            // The null check lets Stop run before Start, or twice, without error.
            _timer?.Dispose();
            _timer = null;
        }
    }
}

namespace Calnetro.Core.CommonBusiness.Contract
{
    public interface IMaintainConfigurationService
    {
    }

    public class GeoLocationException : Exception
    {
    }
}

namespace Calnetro.Core.CommonBusiness.Contract.Dto
{
    public class AlneliaDeviceInfoDto
    {
        public string OSType { get; set; }
        public string DeviceModel { get; set; }
        public string OSVersion { get; set; }
        public string AppVersion { get; set; }
        public string Username { get; set; }
        public string DeviceType { get; set; }
        public string ApiUrl { get; set; }
    }
}

namespace Calnetro.Core.CommonBusiness.Dao.Contract
{
    public interface IDataObject
    {
    }

    public interface ISysInfoDao
    {
    }
}

namespace Calnetro.Core.CommonBusiness.Dao
{
    using Calnetro.Core.Core.Cross.Db;
    using SQLite;

    public class BaseDao<T> where T : new()
    {
        public virtual bool IsTransient(T entity) => false;

        /// <summary>
        /// Resolves the factory on each call, so it uses whatever ISQLiteConnectionFactory is
        /// registered at that moment.
        /// </summary>
        protected SQLiteConnection GetConnection() => Resolver.CurrentResolver.Resolve<ISQLiteConnectionFactory>().Create();
    }
}

namespace Calnetro.Core.Files
{
    public interface IFileHelper
    {
        string FullPath(string fileName);
    }
}
