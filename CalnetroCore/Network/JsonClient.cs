/*
 * JsonClient builds the URL from the BaseUrl setting and the service name. It sends through one
 * shared HttpClient whose handler comes from BaseNetworkScopeFactory.Factory and turns transport
 * failures into WebException. It returns the raw text and status code in all cases and
 * deserializes Data only on success.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Calnetro.Core.Configuration;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace Calnetro.Core.Network
{
    public enum Method
    {
        POST,
        GET,
        /// <summary>
        /// The aliases share values, so Method.Post equals Method.POST.
        /// </summary>
        Post = POST,
        Get = GET
    }

    public enum ContentType
    {
        JSON,
        Json = JSON
    }

    public class Result<T>
    {
        public T Data { get; set; }
        public string TextData { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
    }

    public class JsonClientException : Exception
    {
        /// <summary>
        /// The message holds the numeric code, e.g. "The service answered 404: ..." for NotFound.
        /// </summary>
        public JsonClientException(string textData, HttpStatusCode statusCode)
            : base("The service answered " + (int)statusCode + ": " + textData)
        {
            TextData = textData;
            StatusCode = statusCode;
        }

        public string TextData { get; }
        public HttpStatusCode StatusCode { get; }
    }

    public interface INetworkStatus
    {
    }

    /// <summary>Makes the HTTP handler the platform's network stack uses; platforms set Factory.</summary>
    public class BaseNetworkScopeFactory
    {
        /// <summary>
        /// Must be replaced before the first request, because Client caches the handler it builds.
        /// </summary>
        public static BaseNetworkScopeFactory Factory { get; set; } = new BaseNetworkScopeFactory();

        public virtual HttpMessageHandler CreateHandler() => new HttpClientHandler();
    }

    /// <summary>
    /// Posts a body as JSON to {BaseUrl}{Controller}/{Action} for a service named "Controller.Action" and
    /// reads the JSON answer. A failure to reach the service is a WebException.
    /// </summary>
    public class JsonClient
    {
        static HttpClient _client;

        /// <summary>
        /// Built lazily on the first request with a 60-second timeout, then reused for the life of
        /// the process.
        /// </summary>
        static HttpClient Client => _client ?? (_client = new HttpClient(BaseNetworkScopeFactory.Factory.CreateHandler()) { Timeout = TimeSpan.FromSeconds(60) });

        public async Task<Result<T>> RequestAsync<T>(object body, string serviceName, Method method, ContentType contentType = ContentType.JSON)
        {
            var baseUrl = Resolver.CurrentResolver.Resolve<IPropertyReader>().GetProperty("BaseUrl");
            // A trailing slash is trimmed and every dot becomes a slash. Example: BaseUrl "base/"
            // with "Account.Login" gives "base/Account/Login".
            var url = baseUrl.TrimEnd('/') + "/" + serviceName.Replace('.', '/');
            var request = new HttpRequestMessage(method == Method.GET ? HttpMethod.Get : HttpMethod.Post, url);
            // Only POST gets a body; for GET the body argument is not sent.
            if (method == Method.POST)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            HttpResponseMessage response;
            try
            {
                response = await Client.SendAsync(request).ConfigureAwait(false);
            }
            catch (HttpRequestException e)
            {
                // Only HttpRequestException is converted; a timeout still surfaces as HttpClient's
                // TaskCanceledException.
                throw new WebException(e.Message, e);
            }
            // The body is read for every status code, so callers can inspect an error reply in
            // TextData.
            var result = new Result<T>
            {
                TextData = await response.Content.ReadAsStringAsync().ConfigureAwait(false),
                HttpStatusCode = response.StatusCode
            };
            // On a non-success status, Data stays default(T) and no exception is thrown.
            if (response.IsSuccessStatusCode)
                result.Data = JsonConvert.DeserializeObject<T>(result.TextData);
            return result;
        }
    }
}

namespace Calnetro.Core.Core
{
    using Calnetro.Core.Network;

    public class BaseDelegate
    {
        public JsonClient JsonClient { get; } = new JsonClient();

        /// <summary>
        /// Returns the connectivity plugin's current state in a Task that has already completed.
        /// </summary>
        public Task<bool> GetNetworkStatus(bool showMessage) => Task.FromResult(CrossConnectivity.Current.IsConnected);
    }
}
