// Stand-in for Microsoft.Owin.StaticFiles and Microsoft.Owin.FileSystems: files and directory
// listings of a folder under the application base folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Owin;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;

namespace Microsoft.Owin.FileSystems
{
    public class PhysicalFileSystem
    {
        public PhysicalFileSystem(string root)
        {
            Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, root));
        }

        public string Root { get; private set; }
    }
}

namespace Microsoft.Owin.StaticFiles
{
    public class DirectoryBrowserOptions
    {
        public PathString RequestPath { get; set; }
        public PhysicalFileSystem FileSystem { get; set; }
    }

    public class FileServerOptions : DirectoryBrowserOptions
    {
        public bool EnableDirectoryBrowsing { get; set; }
    }

    internal class StaticFileMiddleware : OwinMiddleware
    {
        private readonly DirectoryBrowserOptions _options;
        private readonly bool _listDirectories;

        public StaticFileMiddleware(OwinMiddleware next, DirectoryBrowserOptions options, bool listDirectories) : base(next)
        {
            _options = options;
            _listDirectories = listDirectories;
        }

        public override Task Invoke(IOwinContext context)
        {
            PathString subPath;
            if ((context.Request.Method != "GET" && context.Request.Method != "HEAD")
                || !context.Request.Path.StartsWithSegments(_options.RequestPath, out subPath))
                return Next.Invoke(context);
            var path = Path.Combine(_options.FileSystem.Root, subPath.Value.TrimStart('/'));
            // Any existing file is served, with MimeMapping's fallback type for unknown
            // extensions; the library skips unknown types unless told to serve them, and handles
            // ETag, Last-Modified, conditional and range requests, which this stub does not.
            if (!_listDirectories && File.Exists(path))
                return SendAsync(context, MimeMapping.GetMimeMapping(path), File.ReadAllBytes(path));
            if (_listDirectories && Directory.Exists(path))
                return SendAsync(context, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(Listing(context.Request.Path.Value, path)));
            return Next.Invoke(context);
        }

        private static string Listing(string requestPath, string folder)
        {
            var prefix = requestPath.TrimEnd('/') + "/";
            var items = Directory.GetDirectories(folder).Select(d => Path.GetFileName(d) + "/")
                .Concat(Directory.GetFiles(folder).Select(Path.GetFileName))
                .Select(n => $"<li><a href=\"{prefix}{Uri.EscapeUriString(n)}\">{WebUtility.HtmlEncode(n)}</a></li>");
            var title = "Index of " + WebUtility.HtmlEncode(prefix);
            return $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1><ul>{string.Concat(items)}</ul></body></html>";
        }

        private static Task SendAsync(IOwinContext context, string contentType, byte[] content)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength = content.Length;
            return context.Request.Method == "HEAD" ? Task.FromResult(0) : context.Response.WriteAsync(content);
        }
    }
}

namespace Owin
{
    public static class StaticFilesExtensions
    {
        public static IAppBuilder UseFileServer(this IAppBuilder app, FileServerOptions options)
        {
            if (options.EnableDirectoryBrowsing)
                app.UseDirectoryBrowser(options);
            // Default files such as index.html are never served for a folder request here, while
            // the library's file server enables them by default.
            return app.Use(typeof(StaticFileMiddleware), options, false);
        }

        public static IAppBuilder UseDirectoryBrowser(this IAppBuilder app, DirectoryBrowserOptions options)
        {
            return app.Use(typeof(StaticFileMiddleware), options, true);
        }
    }
}
