// Stand-in for the data system's REST client (DataSystem.RestClient), which can't be had: the interfaces of
// DataSystemInterface.cs as JSON calls to the online data system; the user logs in through a browser window first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using DataSystem.Interface;
using DataSystem.Interface.CommonInformation;
using DataSystem.Interface.CustomerInfo;
using DataSystem.Interface.DeviceList;
using static DataSystem.Interface.DeviceList.Filter;

namespace DataSystem.RestClient
{
    /// <summary>Shows startUrl to the user and returns the address reached that begins with endUrl (null if closed before).</summary>
    public interface IBrowser
    {
        Task<string> InvokeAsync(string startUrl, string endUrl);
    }

    public class DataSystemRestClient : ICommonInformation, ICustomerInfo, IDeviceList
    {
        private readonly HttpClient http = new HttpClient();
        private readonly Uri server;
        private readonly IBrowser browser;
        private string accessToken;

        public DataSystemRestClient(Uri server, string userAgent, IBrowser browser)
        {
            this.server = server;
            this.browser = browser;
            http.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
        }

        /// <summary>Posts the arguments as JSON to server/method and reads the JSON answer.</summary>
        private async Task<T> Call<T>(string method, Dictionary<string, object> args = null)
        {
            if (accessToken == null)
            {
                string reached = await browser.InvokeAsync(new Uri(server, "login").ToString(), new Uri(server, "login/done").ToString());
                accessToken = reached == null ? null : HttpUtility.ParseQueryString(new Uri(reached).Query)["access_token"];
                if (accessToken == null) throw new UnauthorizedAccessException("Login to " + server + " failed");
            }
            MemoryStream body = new MemoryStream();
            new DataContractJsonSerializer(typeof(Dictionary<string, object>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true, KnownTypes = new[] { typeof(Columns), typeof(List<FilterCondition>), typeof(List<SyncInfo>), typeof(Version) } })
                .WriteObject(body, args ?? new Dictionary<string, object>());
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(server, method)) { Content = new ByteArrayContent(body.ToArray()) };
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            HttpResponseMessage response = await http.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(await response.Content.ReadAsStreamAsync());
        }

        public Task<ClientStatus> CheckStatus(Version clientVersion) => Call<ClientStatus>("CheckStatus", new Dictionary<string, object> { ["clientVersion"] = clientVersion.ToString() });

        public Task<bool> UpdateDatabase(CancellationToken cancellationToken) => Call<bool>("UpdateDatabase");

        public Task<UserInfo> GetUserInfo() => Call<UserInfo>("GetUserInfo");

        public Task<bool> GetSharedWithZalvarenService() => Call<bool>("GetSharedWithZalvarenService");

        public Task<List<DeviceDownloadInfo>> GetSerialNumberAndLastDownloadedOfAllDevices() => Call<List<DeviceDownloadInfo>>("GetSerialNumberAndLastDownloadedOfAllDevices");

        public Task<DeviceCounter> GetDeviceCounter(string searchText, List<FilterCondition> filterConditions, bool searchAllColumns) =>
            Call<DeviceCounter>("GetDeviceCounter", new Dictionary<string, object> { ["searchText"] = searchText, ["filterConditions"] = filterConditions, ["searchAllColumns"] = searchAllColumns });

        public Task<bool> HasSharedDevices() => Call<bool>("HasSharedDevices");

        public Task<List<List<string>>> GetDeviceListEntries(uint page, Columns columns, Columns sortColumn, bool ascending, string searchText, List<FilterCondition> filterConditions, bool searchAllColumns) =>
            Call<List<List<string>>>("GetDeviceListEntries", new Dictionary<string, object> { ["page"] = page, ["columns"] = columns, ["sortColumn"] = sortColumn, ["ascending"] = ascending, ["searchText"] = searchText, ["filterConditions"] = filterConditions, ["searchAllColumns"] = searchAllColumns });

        public Task<List<long>> GetChangedDevices(List<SyncInfo> syncInfos) => Call<List<long>>("GetChangedDevices", new Dictionary<string, object> { ["syncInfos"] = syncInfos });
    }
}
