/*
 * Tests ConvertVideo by running its built assembly through dotnet as a child process and handing
 * it a file path by argument or standard input. Each run also starts a one-request HttpListener at
 * the endpoint named in the program's config. Run returns the program's trimmed output and the
 * JSON body the listener got. Uploaded first writes a fixed byte array to disk, then checks that
 * the bytes come back unchanged.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace ConvertVideo.Tests
{
    // Runs ConvertVideo.dll as a process, with an HttpListener at the address its config names.
    public class ProgramTests
    {
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private readonly byte[] video = { 0, 1, 2, 250, 255 };
        /// <summary>
        /// Taken from the value attribute of the first add element in the program's config beside
        /// the test assembly, so the listener sits where the program posts.
        /// </summary>
        private static readonly string endPoint = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "ConvertVideo.dll.config"))
            .Descendants("add").First().Attribute("value").Value;

        private static (string output, JObject body) Run(string input, int status, params string[] args)
        {
            using HttpListener listener = new HttpListener();
            // HttpListener prefixes must end in a slash.
            listener.Prefixes.Add(endPoint + "/");
            listener.Start();
            // Serves exactly one request in the background; a failed assertion there faults the
            // task, which shows up when its result is read.
            Task<JObject> received = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                Assert.Equal("POST", context.Request.HttpMethod);
                Assert.Equal("application/json", context.Request.ContentType);
                JObject body = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                context.Response.StatusCode = status;
                context.Response.Close();
                return body;
            });
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ConvertVideo.dll"));
            args.ToList().ForEach(start.ArgumentList.Add);
            using Process process = Process.Start(start);
            // Closing stdin gives the program end of input, so an empty input string means it gets
            // no path that way.
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit();
            // Allows one second for the request after the process exits; the body is null when
            // none arrived.
            return (output, received.Wait(1000) ? received.Result : null);
        }

        // Uploads a new file at path and returns the FilePath that the server received.
        private string Uploaded(string path, string input, params string[] args)
        {
            File.WriteAllBytes(path, video);
            (string output, JObject body) = Run(input, 200, args);
            Assert.Equal("Video uploaded", output);
            Assert.Equal(video, Convert.FromBase64String((string)body["VideoArray"]));
            return (string)body["FilePath"];
        }

        [Fact]
        public void UploadsPathGivenAsArgument()
        {
            string path = Path.Combine(folder, "clip.mp4");
            Assert.Equal(path, Uploaded(path, "", path));
        }

        [Fact]
        public void UploadsPathReadFromStandardInput()
        {
            string path = Path.Combine(folder, "clip.mp4");
            Assert.Equal(path, Uploaded(path, path + "\n"));
        }

        [Fact]
        public void UploadsPathSplitAtSpaceOverTwoArguments()
        {
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "My Videos")).FullName, "clip.mp4");
            // The path holds a space, so it is passed as two arguments and the expected FilePath
            // is still the whole path.
            Assert.Equal(path, Uploaded(path, "", Path.Combine(folder, "My"), "Videos/clip.mp4"));
        }

        [Fact]
        public void SendsOnlyTextAfterDriveAsFilePath()
        {
            string path = Path.Combine(folder, @"C:\clip.mp4");
            Assert.Equal("clip.mp4", Uploaded(path, "", path));
        }

        [Fact]
        public void ReportsNotUploaded()
        {
            string path = Path.Combine(folder, "clip.mp4");
            // The file has not been written yet.
            Assert.Equal("Video not uploaded", Run("", 200, path).output);
            // No argument and empty standard input.
            Assert.Equal("Video not uploaded", Run("", 200).output);
            File.WriteAllBytes(path, video);
            // The file exists now, but the server answers 500.
            Assert.Equal("Video not uploaded", Run("", 500, path).output);
        }
    }
}
