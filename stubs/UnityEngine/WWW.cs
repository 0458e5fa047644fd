// Stand-in for Unity's WWW: fetches the address over HTTP (blocking, with a short time-out). The
// setting UNITY_WWW_HOST (for example http://127.0.0.1:8731) replaces the scheme and host of every
// address, so that runs and tests reach this machine only. While the device is offline
// (Application.internetReachability), every request fails at once.
using System;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly byte[] bytes;
        public string url { get; }
        public string text { get; } = "";
        public string error { get; }

        public WWW(string url)
        {
            this.url = url;
            if (Application.internetReachability == NetworkReachability.NotReachable) { error = "Cannot resolve destination host"; return; }
            try
            {
                var address = new Uri(url);
                string host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
                if (!string.IsNullOrEmpty(host)) address = new Uri(new Uri(host), address.PathAndQuery);
                using var response = client.GetAsync(address).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>A texture with the width and height that the PNG's header gives; null for anything else.</summary>
        public Texture2D texture
        {
            get
            {
                if (error != null || bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
                int Read(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
                return new Texture2D(Read(16), Read(20)) { name = url };
            }
        }
    }
}
