/*
 * Serves a local directory over OWIN by adding a file server with directory browsing and then a
 * separate directory browser, both mounted at the root request path and each reading its own
 * physical file system over the same folder.
 */
using System;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;
using Owin;
using PelriDex;

namespace StaticFilesHoster
{
    public class StaticFilesHoster : IOwinHandler, IDisposable
    {
        private readonly string _webDir;

        /// <summary>
        /// The directory defaults to "html" when the caller passes none.
        /// </summary>
        public StaticFilesHoster(string webDir = "html")
        {
            _webDir = webDir;
        }

        public void AppendConfiguration(IAppBuilder app)
        {
            app.UseFileServer(new FileServerOptions
            {
                EnableDirectoryBrowsing = true,
                RequestPath = Microsoft.Owin.PathString.Empty,
                FileSystem = new PhysicalFileSystem(_webDir)
            });
            // This middleware runs only for requests that the file server before it passes on.
            app.UseDirectoryBrowser(new DirectoryBrowserOptions()
            {
                RequestPath = Microsoft.Owin.PathString.Empty,
                FileSystem = new PhysicalFileSystem(_webDir)
            });
        }

        public void Dispose()
        {
        }
    }
}
