// Stands in for Android.Net.Uri, Android.Provider.MediaStore and Android.Support.V4 (FileProvider): a Uri is its string; file and FileProvider content Uris map back to files under the host's folders.
using System;
using System.Linq;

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
    /// <summary>Gives a content Uri for a file (content://AUTHORITY/root/ABSOLUTE/PATH) that ContentResolver maps back.</summary>
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/root" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));
    }
}

namespace Android.Support.V4.App { internal static class Namespace { } }
namespace Android.Support.V4.View { internal static class Namespace { } }

namespace AndroidStub
{
    public static class Uris
    {
        /// <summary>The file a Uri stands for: file Uris, FileProvider content Uris, else the Uri's path.</summary>
        public static string FileOf(Android.Net.Uri uri)
        {
            if (uri.Scheme == "content" && uri.Path.StartsWith("/root/", StringComparison.Ordinal)) { return uri.Path.Substring(5); }
            return uri.Path;
        }
    }
}
