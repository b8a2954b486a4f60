// Stand-in for the video uploader service that ConvertVideo posts to, which can't be had here.
// Start it from the project's root with `dotnet run stubs/VideoUploader.cs`; it saves each video in uploads/.
#:package Newtonsoft.Json@13.0.3
#:property Nullable=disable

using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;

namespace ConvertVideo.Stubs
{
    class VideoUploader
    {
        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:5080/api/videos/");
            listener.Start();
            Directory.CreateDirectory("uploads");
            Console.WriteLine("Video uploader stand-in listening at http://localhost:5080/api/videos");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                if (context.Request.HttpMethod == "POST")
                {
                    JObject video = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                    string name = Path.Combine("uploads", Path.GetFileName(((string)video["FilePath"]).Replace('\\', '/')));
                    byte[] bytes = Convert.FromBase64String((string)video["VideoArray"]);
                    File.WriteAllBytes(name, bytes);
                    Console.WriteLine("Saved " + name + ", " + bytes.Length + " bytes, camera " + video["CameraId"]);
                }
                context.Response.Close();
            }
        }
    }
}
