// Stands in for the drawing web service that the app's YouDoodleApi calls (stamp packs).
// Serves one pack from a folder of images: each subfolder is a category, each png file in it an image (and its own
// thumbnail). Binds to 127.0.0.1 only.
//   dotnet run --project stubs/DrawingService -- --urls http://127.0.0.1:5055 FOLDER
// The app reaches it with YOUDOODLE_API_URL=http://127.0.0.1:5055/api/
//   GET /api/packages/{packageId}                              the pack's list (JSON below)
//   GET /api/packages/{packageId}/images/{category}/{file}     an image (png)
// {"id":"…","categories":[{"name":"…","images":[{"name":"…","url":"packages/…"}]}]}
// Urls are relative to the api url; with no thumbnailUrl the app shows the image as its thumbnail.

using System;
using System.IO;
using System.Linq;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

string folderArg = args.FirstOrDefault(Directory.Exists);
if (folderArg == null)
{
    Console.Error.WriteLine("usage: DrawingService [--urls http://127.0.0.1:PORT] FOLDER");
    return 1;
}
string folder = Path.GetFullPath(folderArg);

WebApplicationBuilder builder = WebApplication.CreateBuilder(args.Where(a => a != folderArg).ToArray());
string urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5055";
if (urls.Split(';').Any(u => !Uri.TryCreate(u, UriKind.Absolute, out Uri uri) || uri.Host != "127.0.0.1"))
{
    Console.Error.WriteLine("only 127.0.0.1 is served: {0}", urls);
    return 1;
}
builder.WebHost.UseUrls(urls);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
WebApplication app = builder.Build();

string[] Categories() => Directory.GetDirectories(folder).Select(Path.GetFileName)
    .Where(c => Images(c).Length != 0).OrderBy(c => c, StringComparer.Ordinal).ToArray();
string[] Images(string category) => Directory.GetFiles(Path.Combine(folder, category), "*.png").Select(Path.GetFileName)
    .OrderBy(f => f, StringComparer.Ordinal).ToArray();
string FindImage(string category, string file) => Categories().Contains(category) && Images(category).Contains(file) ? Path.Combine(folder, category, file) : null;

app.MapGet("/api/packages/{packageId}", (string packageId) => Results.Json(new
{
    id = packageId,
    categories = Categories().Select(c => new
    {
        name = c,
        images = Images(c).Select(f => new
        {
            name = Path.GetFileNameWithoutExtension(f),
            url = $"packages/{Uri.EscapeDataString(packageId)}/images/{Uri.EscapeDataString(c)}/{Uri.EscapeDataString(f)}"
        })
    })
}));

app.MapGet("/api/packages/{packageId}/images/{category}/{file}", (string packageId, string category, string file) =>
{
    string path = FindImage(category, file);
    return path == null ? Results.NotFound() : Results.File(path, "image/png");
});

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("DrawingService: serving {0} on {1}", folder, urls));
app.Run();
return 0;
