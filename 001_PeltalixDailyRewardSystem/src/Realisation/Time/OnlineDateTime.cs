/*
 * Fetches the current time from a web time API, yielding between checks for up to five seconds. If
 * the request times out or fails, it logs and falls back to the device's UTC clock. It also falls
 * back that way when the body cannot be parsed. Only the dateTime field of the response is
 * returned.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Peltalix.DailyRewardSystem.Interfaces;
using UnityEngine;
using UnityEngine.Networking;

namespace Peltalix.DailyRewardSystem.Realisation.Time
{
    public class OnlineDateTime : ITime
    {
        private const int WaitRequestTimeSeconds = 5;

        public async Task<DateTime> GetTime()
        {
            // Disposed on every return, which also aborts a request given up on.
            using var request = UnityWebRequest.Get("https://timeapi.io/api/time/current/zone?timeZone=Etc%2FGMT-0");

            var requestOperation = request.SendWebRequest();

            // Start mark for the timeout, measured on the local clock.
            DateTime time = DateTime.Now;

            // Example: if no response arrives, the loop exits after five seconds and the check
            // below returns DateTime.UtcNow.
            while (!request.isDone && (DateTime.Now - time).TotalSeconds < WaitRequestTimeSeconds)
            {
                await Task.Yield();
            }

            // Covers both a request still pending after the wait and one that finished without
            // success.
            if (!requestOperation.isDone || requestOperation.webRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Wait time too long. Returned UTC now");
                return DateTime.UtcNow;
            }

            try
            {
                string resultJson = requestOperation.webRequest.downloadHandler.text;

                var result = JsonConvert.DeserializeObject<RequestResult>(resultJson);

                // A null parse result throws here and is caught below, which gives the same UTC
                // fallback.
                return result!.DateTime;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Shape of the response JSON, with names mapped by JsonProperty; only DateTime is read.
        /// </summary>
        private class RequestResult
        {
            [JsonProperty("year")] 
            public int Year { get; set; }
            
            [JsonProperty("month")]
            public int Month { get; set; }
            
            [JsonProperty("day")] 
            public int Day { get; set; }
            
            [JsonProperty("hour")] 
            public int Hour { get; set; }
            
            [JsonProperty("minute")]
            public int Minute { get; set; }
            
            [JsonProperty("seconds")] 
            public int Seconds { get; set; }
            
            [JsonProperty("milliSeconds")] 
            public int MilliSeconds { get; set; }
            
            [JsonProperty("dateTime")] 
            public DateTime DateTime { get; set; }
            
            [JsonProperty("date")] 
            public string Date { get; set; }
            
            [JsonProperty("time")] 
            public string Time { get; set; }
            
            [JsonProperty("timeZone")] 
            public string TimeZone { get; set; }
            
            [JsonProperty("dayOfWeek")] 
            public string DayOfWeek { get; set; }
            
            [JsonProperty("dstActive")] 
            public bool DstActive { get; set; }
        }
    }
}
