/*
 * Starts the backend JSON service as a child dotnet process on a free loopback port and waits
 * until it answers. It then points the app's BaseUrl override at that process. xUnit builds one
 * ServerFixture for every class in the "app" collection and kills the process when the collection
 * is done. AppTest gives each test its own HostDriver and temporary data folder. Its helpers drive
 * the app with text commands and keep the latest screen dump in Screen. Parallel runs are off
 * because tests share static state: the metadata overrides and the Mvx container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Calnetro.Core.Core.Dto;
using Newtonsoft.Json;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalvoMex.Tests
{
    /// <summary>The backend stand-in on a free loopback port, with the app's BaseUrl pointed at it.</summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// The server process; Dispose kills it.
        /// </summary>
        readonly Process _server;

        public ServerFixture()
        {
            // Walks up from the test output folder to the folder holding TalvoMex.sln. If no such
            // folder is found, GetDirectoryName reaches null and Path.Combine throws.
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "TalvoMex.sln")))
                root = Path.GetDirectoryName(root);
            // Port 0 makes the OS pick a free port. The listener is stopped at once so the server
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            // Only runs the already built Debug Server.dll; nothing here builds it.
            var serverFolder = Path.Combine(root, "stubs", "Server", "bin", "Debug", "net10.0");
            _server = Process.Start(new ProcessStartInfo("dotnet", "Server.dll --urls " + BaseUrl)
            {
                WorkingDirectory = serverFolder,
                UseShellExecute = false
            });
            // Polls up to 100 times, 200 ms apart (about 20 seconds). A refused connection
            // surfaces from Wait as AggregateException. Any HTTP answer counts as ready, even 400
            // or 404. If every try fails, the constructor still returns.
            using (var client = new HttpClient())
                for (var i = 0; i < 100; i++)
                {
                    try
                    {
                        client.PostAsync(BaseUrl + "User/ValidatePhoneNo", new StringContent("{}")).Wait();
                        break;
                    }
                    catch (AggregateException)
                    {
                        Thread.Sleep(200);
                    }
                }
            // Static override, so every app start in the run talks to this server. A test that
            // changes it must put it back.
            PackageManager.MetaDataOverrides["BaseUrl"] = BaseUrl;
        }

        public string BaseUrl { get; }

        /// <summary>The entries the server holds for a user, as its full download hands them out.</summary>
        public List<AssessmentCompleteDto> SubmittedEntries(int userId)
        {
            using (var client = new HttpClient())
            {
                // Fetches the user's full download in language 1 and keeps only its submitted
                // entries.
                var answer = client.PostAsync(BaseUrl + "Forms/GetSyncData", new StringContent("{\"UserId\":" + userId + ",\"LanguageId\":1}")).Result;
                return JsonConvert.DeserializeObject<ActionResultDto<SyncDataDto>>(answer.Content.ReadAsStringAsync().Result).Data.SubmittedAssessments;
            }
        }

        public void Dispose()
        {
            // The server's state lives only in memory, so everything the tests sent is lost here.
            _server.Kill();
            _server.Dispose();
        }
    }

    /// <summary>
    /// Classes marked [Collection("app")] share this one fixture. It is created before their first
    /// test and disposed after their last.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>Drives the app the way the host launcher does, in a fresh data folder per test.</summary>
    public abstract class AppTest
    {
        protected readonly HostDriver Host = new HostDriver();
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a new driver and a Guid-named
        /// folder. No local app data carries over between tests.
        /// </summary>
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "talvomex-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Updated by Start and Do so that assertions can search the latest screen.
        /// </summary>
        protected string Screen;

        protected string Start() => Screen = Host.Start(DataFolder);

        protected string Do(string command) => Screen = Host.Execute(command);

        protected string ActivityName => HostScreen.Activity?.GetType().Name;

        protected T Resolve<T>() where T : class => MvvmCross.Platform.Mvx.Resolve<T>();

        protected static string Text(string key) => new MvvmCross.Localization.MvxLanguageBinder("TalvoMex", "strings").GetText(key);

        protected void EnterPhone(string phone)
        {
            Do("type main_enter_user_id_edt_userId " + phone);
            Do("tap main_enter_user_id_btn_next");
        }

        /// <summary>A first sign-in in English as a new user goes through it, ending on Home.</summary>
        protected void SignIn(string phone, string password, string pin)
        {
            // The steps must run in this order: language, phone, password, then pin.
            Start();
            Do("tap main_select_language_btn_next");
            EnterPhone(phone);
            Do("type main_enter_password_edt_password " + password);
            Do("tap main_enter_password_btn_next");
            Do("type main_enter_pin_pinview " + pin);
            Do("tap main_enter_pin_btn_next");
        }
    }
}
