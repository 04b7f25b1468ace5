// Stand-in for the online time service that OnlineDateTime asks
// (GET /api/time/current/zone?timeZone=...): answers with the real clock in the asked zone.
// Listens on 127.0.0.1 at the port from the first argument or TIMEAPI_PORT (default 5080).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Peltalix.TimeApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TIMEAPI_PORT") ?? "5080";
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
            listener.Start();
            Console.WriteLine($"Time service on http://127.0.0.1:{port}/");

            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();

                try
                {
                    Serve(client.GetStream());
                }
                catch (IOException)
                {
                    // The caller went away; serve the next one.
                }
            }
        }

        // One HTTP/1.1 request a connection: the request line and headers read, the answer written.
        private static void Serve(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');

            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }

            if (request.Length < 2)
            {
                return;
            }

            var url = new Uri("http://127.0.0.1" + request[1]);
            bool found = request[0] == "GET" && url.AbsolutePath == "/api/time/current/zone";
            byte[] body = Encoding.UTF8.GetBytes(found ? Answer(HttpUtility.ParseQueryString(url.Query)["timeZone"]) : "{}");
            string head = $"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Type: application/json\r\n" +
                $"Content-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }

        private static string Answer(string zoneId)
        {
            // The asked zone where the system knows it, else UTC.
            TimeZoneInfo zone = TimeZoneInfo.Utc;
            string zoneName = "UTC";

            if (!string.IsNullOrEmpty(zoneId) && TimeZoneInfo.TryFindSystemTimeZoneById(zoneId, out TimeZoneInfo found))
            {
                zone = found;
                zoneName = zoneId;
            }

            DateTime now = DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone), DateTimeKind.Unspecified);

            return JsonSerializer.Serialize(new
            {
                year = now.Year,
                month = now.Month,
                day = now.Day,
                hour = now.Hour,
                minute = now.Minute,
                seconds = now.Second,
                milliSeconds = now.Millisecond,
                dateTime = now.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture),
                date = now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                time = now.ToString("HH:mm", CultureInfo.InvariantCulture),
                timeZone = zoneName,
                dayOfWeek = now.DayOfWeek.ToString(),
                dstActive = zone.IsDaylightSavingTime(now)
            });
        }
    }
}
