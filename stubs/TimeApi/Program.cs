// Stand-in for the online time service that OnlineDateTime asks
// (GET /api/time/current/zone?timeZone=...): answers with the real clock in the asked zone.
// Listens on 127.0.0.1 at the port from the first argument or TIMEAPI_PORT (default 5080).
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;

namespace Peltalix.TimeApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TIMEAPI_PORT") ?? "5080";
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Time service on http://127.0.0.1:{port}/");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerResponse response = context.Response;
                string body = "{}";

                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/api/time/current/zone")
                {
                    body = Answer(context.Request.QueryString["timeZone"]);
                    response.ContentType = "application/json";
                }
                else
                {
                    response.StatusCode = 404;
                }

                byte[] bytes = Encoding.UTF8.GetBytes(body);
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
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
