using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Intel.CFC.EnterpriseServerReference;
using Intel.CFC.Views;

namespace Intel.CFC.Tests
{
    [Xunit.CollectionDefinition("StandIn")]
    public class StandInCollection : Xunit.ICollectionFixture<StandInFixture>
    {
    }

    /// <summary>
    /// Starts the enterprise-server stand-in as its own process, at the address of its App.config,
    /// and reads the tokens that it "mails" from its console.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        public const string Address = "http://127.0.0.1:8731/CCService";
        public const string ModeratorEmail = "moderator@example.com";

        private readonly Process process;

        public StandInFixture()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EnterpriseServerStandIn.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            var banner = process.StandardOutput.ReadLine();
            if (banner == null || !banner.Contains("listening"))
            {
                throw new InvalidOperationException("The stand-in did not start: " + banner);
            }
        }

        public CCServiceSoapClient CreateClient(string address = Address)
        {
            return new CCServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(address));
        }

        /// <summary>
        /// The token of the next mail that the stand-in writes.
        /// </summary>
        public Guid ReadMailedToken()
        {
            var match = Regex.Match(process.StandardOutput.ReadLine() ?? "", "moderator token is ([0-9a-f-]{36})");
            return Guid.Parse(match.Groups[1].Value);
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(10000))
            {
                process.Kill();
            }
        }
    }

    /// <summary>
    /// The view that a caller hands in, recording what the presenter asks of it.
    /// </summary>
    public class RecordingView : IRequestModeratorTokenView
    {
        public List<string> Calls { get; } = new List<string>();
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// When set, every call but ExceptionHandler throws it.
        /// </summary>
        public Exception FailWith { get; set; }

        private void Record(string call)
        {
            if (FailWith != null)
            {
                throw FailWith;
            }
            Calls.Add(call);
        }

        public void CleanView() { Record("CleanView"); }
        public void CloseView() { Record("CloseView"); }
        public void OpenView() { Record("OpenView"); }
        public void EnableRequestControl() { Record("EnableRequestControl"); }
        public void DisableRequestControl() { Record("DisableRequestControl"); }
        public void ExceptionHandler(Exception error) { Errors.Add(error); }
    }
}
