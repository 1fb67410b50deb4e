// Engine stand-in: WWW and WWWForm (real HTTP through one shared HttpClient, polled by the player
// loop as a CustomYieldInstruction), JsonUtility (System.Text.Json over the fields the engine
// serialises), SystemInfo and Handheld.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A web request, sent at once; a coroutine that yields it resumes when it is done.
    /// Requests go through the proxy named by the http_proxy (or HTTP_PROXY) setting, if any; an https
    /// server's certificate must chain to the root in the PEM file the WWW_ROOT_CERT setting names, if
    /// any (in place of the system's roots).</summary>
    public class WWW : CustomYieldInstruction
    {
        static HttpClient client;
        static string clientProxy, clientRoot;

        readonly Task task;
        byte[] body = new byte[0];
        string failure;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            task = Fetch(url, form);
        }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null)
                {
                    request.Content = new ByteArrayContent(form.data);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = await Client().SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            string root = Environment.GetEnvironmentVariable("WWW_ROOT_CERT");
            if (client == null || proxy != clientProxy || root != clientRoot)
            {
                HttpClientHandler handler = new HttpClientHandler();
                handler.UseProxy = !string.IsNullOrEmpty(proxy);
                if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
                if (!string.IsNullOrEmpty(root)) handler.ServerCertificateCustomValidationCallback = Trust(X509CertificateLoader.LoadCertificateFromFile(root));
                client = new HttpClient(handler);
                clientProxy = proxy;
                clientRoot = root;
            }
            return client;
        }

        /// <summary>Accepts a certificate for the requested name whose chain ends at the given root,
        /// for server use; any other error fails.</summary>
        static Func<HttpRequestMessage, X509Certificate2, X509Chain, SslPolicyErrors, bool> Trust(X509Certificate2 root)
        {
            return (request, certificate, systemChain, errors) =>
            {
                if ((errors & ~SslPolicyErrors.RemoteCertificateChainErrors) != 0) return false;
                using (X509Chain chain = new X509Chain())
                {
                    chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                    chain.ChainPolicy.CustomTrustStore.Add(root);
                    chain.ChainPolicy.ApplicationPolicy.Add(new Oid("1.3.6.1.5.5.7.3.1"));
                    // No revocation lists are fetched, as in the handler's own check.
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    return chain.Build(certificate);
                }
            };
        }

        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? failure : null; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(body) : ""; } }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    /// <summary>Form fields, sent url-encoded as the body of a POST.</summary>
    public class WWWForm
    {
        readonly StringBuilder encoded = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (encoded.Length > 0) encoded.Append('&');
            encoded.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(encoded.ToString()); } }
    }

    /// <summary>Compact JSON of the public fields and the [SerializeField] private ones, in
    /// declaration order (base class first), as the engine writes them.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFields } }
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }

        static void SerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            List<Type> chain = new List<Type>();
            for (Type t = info.Type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(ft) || ft.IsInterface) continue;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    FieldInfo field = f;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(ft, f.Name);
                    p.Get = o => field.GetValue(o) ?? Empty(ft);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
        }

        /// <summary>The engine writes a null string, array or list as an empty one.</summary>
        static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType) return Activator.CreateInstance(t);
            return null;
        }
    }

    public static class SystemInfo
    {
        static string deviceId;

        /// <summary>A stable id of this machine: hex SHA-1 of its name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                    deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
                return deviceId;
            }
        }
    }

    /// <summary>The spinner of a phone: only whether it is shown is kept.</summary>
    public static class Handheld
    {
        internal static bool activityIndicatorShown;

        public static void StartActivityIndicator() { activityIndicatorShown = true; }
        public static void StopActivityIndicator() { activityIndicatorShown = false; }
    }
}
