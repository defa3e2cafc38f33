/*
 * Downloads one puzzle input over HTTP and saves it to disk. Main reads a session token from a
 * fixed file, then fills the static year, day and output fields from name/value argument pairs. It
 * builds the input URL from them, sends a GET carrying the token as a "session" cookie, and writes
 * the body to output\year\inputDAY.txt. Request or write failures go to standard error and set
 * exit code 1.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Http;

namespace AOC_DL
{
    class Program
    {
        private static int year;
        private static int day;
        private static string output;
        private static string session = "YOUR_SESSION_TOKEN";
        /// <summary>
        /// The AOC_URL environment variable overrides the default, so an override must end with a
        /// slash because the year is appended directly.
        /// </summary>
        private static string baseUrl = Environment.GetEnvironmentVariable("AOC_URL") ?? "https://adventofcode.com/";
        private static HttpClientHandler handler = new HttpClientHandler();
        private static readonly HttpClient client = new HttpClient(handler);

        static void Main(string[] args)
        {
            string url;
            StreamReader reader;
            try
            {
                reader = new StreamReader("c:\\source\\adventofcode\\session.txt");
                session = reader.ReadToEnd().Trim();
                reader.Close();
            }
            catch(FileNotFoundException e)
            {
                // A missing token file becomes a plain Exception, which ends the program before
                // any request is sent.
                throw new Exception("File c:\\source\\adventofcode\\session.txt not found");
            }

            
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments are read in pairs, with the name at an even index and the value after
                // it. For example, "year 2020 day 5" sets year=2020 and day=5, and unknown names
                // are skipped.
                if (i % 2 == 0)
                {
                    switch(args[i])
                    {
                        case "year":
                            year = int.Parse(args[i+1]);
                            break;
                        case "day":
                            day = int.Parse(args[i+1]);
                            break;
                        case "output":
                            output = args[i+1];
                            break;
                        default: 
                            break;

                    }
                }
            }

           url = baseUrl + year + "/day/" + day + "/input";
            CookieContainer cookies = new CookieContainer();

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                HttpWebRequest request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
                request.Proxy = null;
                request.AllowAutoRedirect = false;
                Cookie c = new Cookie("session", session);
                cookies.Add(new Uri(url), c);
                request.CookieContainer = cookies;
                request.Method = "GET";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/5.0 (compatible, MSIE 11, Windows NT 6.3; Trident/7.0;  rv:11.0) like Gecko";
                var stream = request.GetResponse().GetResponseStream();
                // The year folder is not created here, and FileMode.Create overwrites any existing
                // file.
                String filePath = output + "\\" + year + "\\input" + day + ".txt";
                using (StreamReader sr = new StreamReader(stream))
                {
                    // Encoding.ASCII replaces any non-ASCII character with '?'.
                    byte[] fileBytes = System.Text.Encoding.ASCII.GetBytes(sr.ReadToEnd());
                    using (FileStream fs = new FileStream(filePath, FileMode.Create))
                    {
                        fs.Write(fileBytes, 0, fileBytes.Length);
                    }
                    }
            }
            catch(Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
