/*
 * Starts the back end the way the program does, from a freshly written config.xml. The test checks
 * the console message, gets an answer from api/numbers, and then checks that the port refuses
 * connections once the builder is disposed. A second test runs ConfigProvider in an empty folder
 * and expects it to write config.xml with the defaults and read it back.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using PelriDex;
using Xunit;

namespace Backend.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task CreateListensOnTheConfiguredPortUntilDisposed()
        {
            var port = TestServer.WriteConfig();
            var output = new StringWriter();
            var console = Console.Out;
            // Console.Out is restored in finally, so a throwing Create does not leave later tests
            // writing into this StringWriter.
            Console.SetOut(output);
            RanderWebBuilder builder;
            try
            {
                builder = RanderWebBuilder.Create();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains($"Listening on http://*:{port}", output.ToString());
            using (var http = new HttpClient())
            {
                var response = await http.GetAsync($"http://127.0.0.1:{port}/api/numbers");
                Assert.True(response.IsSuccessStatusCode);
                builder.Dispose();
                // Once disposed, nothing listens on the port, and the request fails with
                // HttpRequestException.
                await Assert.ThrowsAnyAsync<HttpRequestException>(() => http.GetAsync($"http://127.0.0.1:{port}/api/numbers"));
            }
        }

        [Fact]
        public void AMissingConfigIsWrittenWithTheDefaultsAndRead()
        {
            // A new GUID-named folder contains no config.xml, so ReadConfig has to write one in
            // the working folder.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var working = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                var config = ConfigProvider.ReadConfig();
                Assert.True(File.Exists(Path.Combine(folder, "config.xml")));
                Assert.Equal("5357", config.ListenPort);
                Assert.Equal("admin", config.Login);
            }
            finally
            {
                // The working folder is restored before the temporary folder and its files are
                // deleted.
                Environment.CurrentDirectory = working;
                Directory.Delete(folder, true);
            }
        }
    }
}
