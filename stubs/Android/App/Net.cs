// Stands in for Android.Net.Uri, Android.Provider.MediaStore and Android.Support.V4 (FileProvider): a Uri is its string; FileProvider maps files under the host's folders to content Uris through the app's paths resource, and back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AndroidStub;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
            string rest = text;
            int colon = text.IndexOf(':');
            int slash = text.IndexOf('/');
            if (colon > 0 && (slash < 0 || colon < slash)) { Scheme = text.Substring(0, colon); rest = text.Substring(colon + 1); }
            int q = rest.IndexOfAny(new[] { '?', '#' });
            // Text after '#' also lands in Query here, where Android keeps the fragment apart and
            // its query stops at '#'.
            if (q >= 0) { Query = System.Uri.UnescapeDataString(rest.Substring(q + 1)); rest = rest.Substring(0, q); }
            if (rest.StartsWith("//", StringComparison.Ordinal))
            {
                int end = rest.IndexOf('/', 2);
                Authority = end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
                rest = end < 0 ? string.Empty : rest.Substring(end);
            }
            Path = System.Uri.UnescapeDataString(rest);
        }

        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) =>
            new Uri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));

        public static readonly Uri Empty = new Uri(string.Empty);

        public string Scheme { get; }
        public string Authority { get; }
        /// <summary>
        /// Host is the whole authority, with any port and user info, unlike Android, which strips
        /// them.
        /// </summary>
        public string Host => Authority;
        public string Path { get; }
        public string Query { get; }

        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver cr, Android.Net.Uri url)
                {
                    using (System.IO.Stream s = cr.OpenInputStream(url))
                    {
                        return Android.Graphics.BitmapFactory.DecodeStream(s);
                    }
                }
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Gives a content Uri for a file, content://AUTHORITY/NAME/RELATIVE/PATH, through the paths resource the app's manifest
    /// names for the provider of that authority (its external-path, files-path and cache-path entries), and refuses a file outside
    /// them; ContentResolver maps such a Uri back to the file.</summary>
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            string path = file.AbsolutePath;
            (string name, string root) = Roots(context, authority).FirstOrDefault(r => path.StartsWith(r.Root + "/", StringComparison.Ordinal));
            if (name == null) { throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + path); }
            return Android.Net.Uri.Parse("content://" + authority + "/" + string.Join("/", (name + path.Substring(root.Length)).Split('/').Select(System.Uri.EscapeDataString)));
        }

        /// <summary>Stand-in helper: the file of a content Uri that GetUriForFile gave, or null.</summary>
        internal static string FileOf(Android.Content.Context context, Android.Net.Uri uri) => Roots(context, uri.Authority)
            .Where(r => uri.Path.StartsWith("/" + r.Name + "/", StringComparison.Ordinal)).Select(r => r.Root + uri.Path.Substring(r.Name.Length + 1)).FirstOrDefault();

        /// <summary>(name, folder) of each entry of the paths resource (meta-data android.support.FILE_PROVIDER_PATHS) of the provider.</summary>
        private static IEnumerable<(string Name, string Root)> Roots(Android.Content.Context context, string authority)
        {
            XElement provider = Host.ManifestApplication.Elements("provider").FirstOrDefault(p => new XmlAttributeSet(p).Android("authorities") == authority);
            XmlAttributeSet meta = provider?.Elements("meta-data").Select(m => new XmlAttributeSet(m)).FirstOrDefault(m => m.Android("name") == "android.support.FILE_PROVIDER_PATHS");
            string file = ResourceNames.ParseReference(meta?.Android("resource"), out _, out string name) ? ResourceNames.FindFile("xml", name) : null;
            foreach (XElement e in file == null ? new XElement[0] : XDocument.Load(file).Root.Elements())
            {
                // Every entry type other than external-path and files-path maps to the cache
                // folder, unlike Android, which gives external-files-path, external-cache-path and
                // root-path their own folders.
                Java.IO.File top = e.Name.LocalName == "external-path" ? Android.OS.Environment.ExternalStorageDirectory : e.Name.LocalName == "files-path" ? context.FilesDir : context.CacheDir;
                yield return ((string)e.Attribute("name"), System.IO.Path.GetFullPath(System.IO.Path.Combine(top.AbsolutePath, (string)e.Attribute("path"))).TrimEnd('/'));
            }
        }
    }
}

namespace Android.Support.V4.App { internal static class Namespace { } }
namespace Android.Support.V4.View { internal static class Namespace { } }
