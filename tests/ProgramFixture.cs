/*
 * Launches start.sh with bash from the repository root, collects its standard output under a lock,
 * and waits until both a ready line appears and port 8080 answers HTTP. Tests in the "Program"
 * collection share one instance to fetch pages, post forms back with the page's hidden fields, and
 * count printed lines; Dispose kills the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the program with its stand-ins as the README does (start.sh) and keeps what they print.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        /// <summary>
        /// Climbs four directories up from the test output folder; start.sh and the stubs folder
        /// are resolved against this path.
        /// </summary>
        public readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/"), Timeout = TimeSpan.FromMinutes(3) };
        private readonly Process process;
        private readonly List<string> output = new List<string>();

        public ProgramFixture()
        {
            process = Process.Start(new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true });
            // The handler runs on another thread, hence the lock; e.Data is null once the stream
            // closes, which is why the ready check skips nulls.
            process.OutputDataReceived += (sender, e) => { lock (output) output.Add(e.Data); };
            process.BeginOutputReadLine();
            // Waits at most 60 × 500 ms = 30 s for the ready line; if it never comes, the loop
            // simply ends and the HTTP poll below still runs.
            for (int i = 0; i < 60 && !Output.Any(line => line != null && line.StartsWith("QMS stand-in listening")); i++)
                Thread.Sleep(500);
            for (int i = 0; ; i++)
            {
                // Any response, even an error status, ends the wait; after 60 caught failures the
                // next one is not caught and throws from the constructor.
                try { Http.GetAsync("/").Wait(); break; }
                catch (AggregateException) when (i < 60) { Thread.Sleep(500); }
            }
        }

        public string[] Output
        {
            get { lock (output) return output.ToArray(); }
        }

        /// <summary>How many times the stand-ins printed exactly <paramref name="line"/>.</summary>
        public int Printed(string line)
        {
            return Output.Count(l => l == line);
        }

        public string SourceDocument(string name)
        {
            return Path.Combine(Root, "stubs/SourceDocuments", name);
        }

        public string Get(string url)
        {
            return Http.GetStringAsync(url).Result;
        }

        /// <summary>Posts the page back as the browser does for <paramref name="eventTarget"/>, with its hidden fields.</summary>
        public string PostBack(string url, string page, string eventTarget, params KeyValuePair<string, string>[] fields)
        {
            // Only matches hidden inputs whose attributes come in the order type, name, id, value;
            // the page's own __EVENTTARGET is dropped so only the appended one is sent.
            var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<Match>().Where(m => m.Groups[1].Value != "__EVENTTARGET")
                .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value))
                .Concat(fields).Concat(new[] { new KeyValuePair<string, string>("__EVENTTARGET", eventTarget) });
            var response = Http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            // Signals the process by PID through the kill command, then waits up to 10 s for it to
            // exit.
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            process.WaitForExit(10000);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
