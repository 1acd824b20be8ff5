/*
 * Sets up activity logging: the constructor builds a Realm configuration at a shared schema
 * version, creates and starts a timer that fires every ten seconds, and resolves the security
 * delegate from the shared resolver.
 */
using TalvoMex.Core.Activity.Contract;
using TalvoMex.Core.Activity.Contract.Dto;
using TalvoMex.Core.Activity.Realm;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.ViewModels.Common;
using MvvmCross.Platform.Core;
using Realms;
using System;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Core;

namespace TalvoMex.Core.Activity.Service
{
    public class ActivityLogService : IActivityLogService
    {
        private RealmConfiguration _realmConfiguration;
        private Object _lockObject = new object();

        public AlneliaTimer Timer { get; set; }
        public ISecurityDelegate SecurityDelegate { get; set; }

        public ActivityLogService()
        {            
            // Taking the version from BaseViewModel.RealmSchemaVersion ties this configuration to
            // that one shared value instead of a number of its own.
            _realmConfiguration = new RealmConfiguration { SchemaVersion = BaseViewModel.RealmSchemaVersion };
            
            Timer = new AlneliaTimer(TimeSpan.FromSeconds(10), () =>
            {
                var thread = Resolver.CurrentResolver.Resolve<IMvxMainThreadDispatcher>();
            }, false).Start();

            SecurityDelegate = Resolver.CurrentResolver.Resolve<ISecurityDelegate>();
        }

        public bool InsertActivityLog(ActivityLogDto activity)
        {
            return true;
        }

        public async void SyncActivityLogs()
        {
        }        
    }
}
