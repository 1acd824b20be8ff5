/*
 * Registers the database schema steps with the shared migrator when constructed.
 */
using Calnetro.Core.Core;
using Calnetro.Core.Core.Cross.Db;
using Calnetro.Core.Core.DbSupport;

namespace TalvoMex.Core.Core.DbSupport
{
    public class Schema
    {
        public Schema()
        {
            Migrator.Instance.Add(1, Version1);
        }

        /// <summary>
        /// IF NOT EXISTS keeps this step from failing when SYSINFO already exists. The recorded
        /// schema version is then set to 1.
        /// </summary>
        public bool Version1()
        {
            Resolver.CurrentResolver.Resolve<ISQLiteConnectionFactory>().Create().Execute("CREATE TABLE IF NOT EXISTS SYSINFO (Key TEXT PRIMARY KEY, Value TEXT)");
            Resolver.CurrentResolver.Resolve<ISchemaVersionProvider>().SetVersion(1);
            return true;
        }
    }
}
