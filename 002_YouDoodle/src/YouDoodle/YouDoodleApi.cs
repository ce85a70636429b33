using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using DigitalRubyShared;
using Newtonsoft.Json.Linq;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// A stamp image of a package: the full image and its thumbnail
    /// </summary>
    public class PackageImage
    {
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
    }

    /// <summary>
    /// The categories of a package and the images of each category (same index)
    /// </summary>
    public class PackageImageList
    {
        public List<string> Categories { get; } = new List<string>();
        public List<List<PackageImage>> Images { get; } = new List<List<PackageImage>>();
    }

    /// <summary>
    /// Result of a download, FinalFile is the local file
    /// </summary>
    public class DownloadImageResult
    {
        public bool Success { get; set; }
        public string FinalFile { get; set; }
    }

    /// <summary>
    /// Client of the drawing web service. Endpoints, relative to BaseApiUrl:
    /// GET packages/{packageId} returns the package's list:
    /// {"id":"…","categories":[{"name":"…","images":[{"name":"…","url":"…","thumbnailUrl":"…"}]}]}
    /// where url and thumbnailUrl are absolute or relative to BaseApiUrl and answer with the image (png).
    /// The list and the images are cached under CachePath. Callbacks run on a worker thread.
    /// </summary>
    public static class YouDoodleApi
    {
        private const string BaseApiUrlEnvironmentVariable = "YOUDOODLE_API_URL";

        public static readonly TimeSpan DefaultTimeoutShort = TimeSpan.FromSeconds(15.0);
        public static readonly TimeSpan DefaultTimeoutLong = TimeSpan.FromSeconds(60.0);

        private static string baseApiUrl = "https://drawing-service.example/api/";
        private static HttpClient shortClient = new HttpClient { Timeout = DefaultTimeoutShort };
        private static HttpClient longClient = new HttpClient { Timeout = DefaultTimeoutLong };

        private static string ApiUrl(string relativeUrl)
        {
            string baseUrl = BaseApiUrl;
            return new Uri(new Uri(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/"), relativeUrl).AbsoluteUri;
        }

        private static string CacheFile(string folder, string key)
        {
            string path = Path.Combine(CachePath ?? Path.GetTempPath(), folder);
            Directory.CreateDirectory(path);
            // The file name is the 40 lowercase hex digits of SHA-1 over the key. It is valid for
            // any package id or url, and the same key always gives the same file.
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(key));
            return Path.Combine(path, Convert.ToHexString(hash).ToLowerInvariant());
        }

        private static async Task<byte[]> GetBytes(HttpClient client, string url)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                if (!string.IsNullOrWhiteSpace(UserAgent))
                {
                    request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
                }
                if (!string.IsNullOrWhiteSpace(Language))
                {
                    // Each ';' in Language becomes ','. TryAddWithoutValidation does not throw on
                    // a malformed value.
                    request.Headers.TryAddWithoutValidation("Accept-Language", Language.Replace(';', ','));
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    // A non-success status throws, so HTTP errors reach the callers' catch blocks.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
        }

        private static void WriteFile(string path, byte[] bytes)
        {
            // A failed write leaves the earlier file at path untouched, and the unique temp name
            // keeps concurrent writers apart.
            string tempFile = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllBytes(tempFile, bytes);
            File.Move(tempFile, path, true);
        }

        private static PackageImageList ParseList(byte[] json)
        {
            PackageImageList list = new PackageImageList();
            JObject doc = JObject.Parse(Encoding.UTF8.GetString(json));
            // A missing "categories" or "images" key throws here, and both callers catch it.
            foreach (JToken category in doc["categories"])
            {
                List<PackageImage> images = new List<PackageImage>();
                foreach (JToken image in category["images"])
                {
                    string url = ApiUrl((string)image["url"]);
                    // Without thumbnailUrl the thumbnail is the full image.
                    string thumbnailUrl = (image["thumbnailUrl"] != null ? ApiUrl((string)image["thumbnailUrl"]) : url);
                    images.Add(new PackageImage { Url = url, ThumbnailUrl = thumbnailUrl });
                }
                // Empty categories are dropped, which keeps Categories and Images the same length
                // and index-aligned.
                if (images.Count != 0)
                {
                    list.Categories.Add((string)category["name"]);
                    list.Images.Add(images);
                }
            }
            return list;
        }

        // the caller's looper counts the work as pending until it is done (as an async void on the UI thread)
        private static async void RunAsync(Func<Task> work)
        {
            // Completions run on the thread pool. An exception escaping work is rethrown on the
            // caller's context, not returned.
            await Task.Run(work);
        }

        /// <summary>
        /// Set the http clients, short for lists, long for images
        /// </summary>
        public static void SetClients(HttpClient shortTimeoutClient, HttpClient longTimeoutClient)
        {
            shortClient = shortTimeoutClient;
            longClient = longTimeoutClient;
        }

        /// <summary>
        /// Download the list of images of a package. The completion gets null on failure, when there is no cached list.
        /// </summary>
        public static void DownloadPackageImagesList(string packageId, Action<PackageImageList> completion)
        {
            RunAsync(async () =>
            {
                PackageImageList list = null;
                string cacheFile = null;
                try
                {
                    // This is computed before the download so the catch below can still fall back
                    // to the cached file.
                    cacheFile = CacheFile("packages", packageId);
                    byte[] json = await GetBytes(shortClient, ApiUrl("packages/" + Uri.EscapeDataString(packageId)));
                    // The list is parsed before writing, so a response that does not parse never
                    // replaces the cached list.
                    list = ParseList(json);
                    WriteFile(cacheFile, json);
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("Error downloading package {0} from {1}: {2}", packageId, BaseApiUrl, ex);
                    try
                    {
                        // list is already set only when the cache write failed, and the downloaded
                        // list is then kept.
                        list = list ?? (cacheFile != null && File.Exists(cacheFile) ? ParseList(File.ReadAllBytes(cacheFile)) : null);
                    }
                    catch (Exception ex2)
                    {
                        Logger.WriteLine("Error reading cached package {0}: {1}", packageId, ex2);
                    }
                    // A cached list counts as success, so ErrorHandler hears only when no list at
                    // all could be had.
                    if (list == null)
                    {
                        ErrorHandler?.Invoke(ex);
                    }
                }
                // completion is always invoked, with null when both the download and the cache
                // failed.
                completion?.Invoke(list);
            });
        }

        /// <summary>
        /// Download an image to destinationFile, or to a cache file when destinationFile is null
        /// </summary>
        public static void DownloadImage(string url, string destinationFile, Action<DownloadImageResult> completion)
        {
            RunAsync(async () =>
            {
                DownloadImageResult result = new DownloadImageResult();
                try
                {
                    string cacheFile = CacheFile("images", url);
                    // A cached image is never fetched again, because the url alone names the file.
                    if (!File.Exists(cacheFile))
                    {
                        WriteFile(cacheFile, await GetBytes(longClient, url));
                    }
                    if (destinationFile != null)
                    {
                        File.Copy(cacheFile, destinationFile, true);
                    }
                    // On failure, result keeps Success false and FinalFile null.
                    result.FinalFile = destinationFile ?? cacheFile;
                    result.Success = true;
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("Error downloading image {0}: {1}", url, ex);
                }
                completion?.Invoke(result);
            });
        }

        /// <summary>
        /// Api url, the environment variable YOUDOODLE_API_URL takes precedence when set
        /// </summary>
        public static string BaseApiUrl
        {
            get
            {
                // This is read on every access, so a set environment variable overrides the
                // setter. A blank value is ignored.
                string url = System.Environment.GetEnvironmentVariable(BaseApiUrlEnvironmentVariable);
                return (string.IsNullOrWhiteSpace(url) ? baseApiUrl : url);
            }
            set { baseApiUrl = value; }
        }

        public static string UserAgent { get; set; }
        public static string Language { get; set; }
        public static string CachePath { get; set; }
        public static Action<Exception> ErrorHandler { get; set; }
    }
}
