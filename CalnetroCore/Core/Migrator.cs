using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;

namespace Calnetro.Core.Core
{
    /// <summary>
    /// Runs the registered schema steps in version order, each once: a step runs only while its version
    /// is above the version the database reports.
    /// </summary>
    public class Migrator
    {
        public static Migrator Instance { get; } = new Migrator();

        readonly SortedDictionary<int, Func<bool>> _steps = new SortedDictionary<int, Func<bool>>();

        public void Add(int version, Func<bool> step)
        {
            _steps[version] = step;
        }

        public void DoIt()
        {
            var versions = Resolver.CurrentResolver.Resolve<DbSupport.ISchemaVersionProvider>();
            foreach (var step in _steps.Where(s => s.Key > versions.GetVersion()))
            {
                if (!step.Value())
                    break;
            }
        }
    }
}

namespace Calnetro.Core.Core.DbSupport
{
    public interface ISchemaVersionProvider
    {
        int GetVersion();
        void SetVersion(int version);
    }

    /// <summary>Keeps the schema version in the SYSINFO table; 0 before the table exists.</summary>
    public class SchemaVersionProvider : ISchemaVersionProvider
    {
        SQLiteConnection Connection => Resolver.CurrentResolver.Resolve<Cross.Db.ISQLiteConnectionFactory>().Create();

        public int GetVersion()
        {
            var connection = Connection;
            if (connection.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='SYSINFO'") == 0)
                return 0;
            return int.TryParse(connection.ExecuteScalar<string>("SELECT Value FROM SYSINFO WHERE Key = ?", "SchemaVersion"), out var version) ? version : 0;
        }

        public void SetVersion(int version)
            => Connection.Execute("INSERT OR REPLACE INTO SYSINFO (Key, Value) VALUES (?, ?)", "SchemaVersion", version.ToString());
    }
}

namespace Calnetro.Core.Core.Cross.Db
{
    public interface ISQLiteConnectionFactory
    {
        SQLiteConnection Create();
    }

    /// <summary>One connection to the app's database file in its data folder.</summary>
    public class SQLiteConnectionFactory : ISQLiteConnectionFactory
    {
        SQLiteConnection _connection;

        public SQLiteConnection Create()
            => _connection ?? (_connection = new SQLiteConnection(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "talvomex.db3")));
    }

    /// <summary>A transaction on the app's connection: committed by Complete, rolled back otherwise.</summary>
    public class DBTransactionScope : IDisposable
    {
        readonly SQLiteConnection _connection = Resolver.CurrentResolver.Resolve<ISQLiteConnectionFactory>().Create();
        bool _completed;

        public DBTransactionScope()
        {
            _connection.BeginTransaction();
        }

        public void Complete()
        {
            _connection.Commit();
            _completed = true;
        }

        public void Dispose()
        {
            if (!_completed)
                _connection.Rollback();
        }
    }
}
