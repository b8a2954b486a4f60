/*
 * Uploads a video file named on the command line, or typed on one console line when no arguments
 * are given. ConvertToStream reads the whole file and wraps its bytes, a drive-stripped path and
 * two new random identifiers in VideoAttributes. It posts that object as JSON to the endpoint
 * configured in app settings, and Main prints the result.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace ConvertVideo
{
    class Program
    {
        static void Main(string[] args)
        {
            string path = "";
            if (args.Length == 0)
            {
                path = Console.ReadLine();
            }
            else if (args.Length != 0)
            {
                // Arguments are rejoined with single spaces, so an unquoted path containing spaces
                // is rebuilt.
                for (int i = 0 ; i < args.Length; i++)
                {
                    path += (i == 0 ? "" : " ") + args[i];
                }
            }
            if(ConvertToStream(path))
            {
                Console.WriteLine("Video uploaded");
            }
            else
            {
                Console.WriteLine("Video not uploaded");
            }
        }
         private static bool ConvertToStream(string filepathname)
        {
            try
            {
                string modifiedfilepathname = "";
                // The sent path drops the drive prefix, e.g. "C:\clips\a.mp4" becomes
                // "clips\a.mp4"; the file is still read from the full path.
                if (filepathname.Contains(@":\"))
                {
                    modifiedfilepathname = filepathname.Split(new string[] { @":\" }, StringSplitOptions.None)[1];
                }
                else
                {
                    modifiedfilepathname = filepathname;
                }
                HttpClient httpClient = new HttpClient();
                byte[] bytes = File.ReadAllBytes(filepathname);
                VideoAttributes attributes = new VideoAttributes()
                {
                    FilePath = modifiedfilepathname,
                    AgreegatorId = Guid.NewGuid(),
                    CameraId = Guid.NewGuid(),
                    VideoArray = bytes
                };
                string json = JsonConvert.SerializeObject(attributes);
                byte[] data = Encoding.UTF8.GetBytes(json);
                ByteArrayContent byteArrayContent = new ByteArrayContent(data);
                byteArrayContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = httpClient.PostAsync(ConfigurationSettings.AppSettings["VideoUploaderEndPoint"] + "?", byteArrayContent).Result;
                // A non-success status throws here and the catch turns it into false, so the next
                // line runs only on success.
                response.EnsureSuccessStatusCode();
                return response.IsSuccessStatusCode;
            }
            catch (Exception exception)
            {
                // Missing files, network errors and rejected uploads all end here.
                Console.Error.WriteLine(exception.Message);
                return false;
            }
        }
    }
}
