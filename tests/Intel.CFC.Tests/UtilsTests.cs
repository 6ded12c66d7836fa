/*
 * Exercises the OS-backed utilities against real state. Several tests write registry values or
 * files, call the helper and then remove what they made, often in a finally block so a failed
 * assertion leaves nothing behind. Logging runs in a throwaway application domain whose results
 * come back as domain data strings. Command-line parsing runs in a child process started with
 * known arguments. The rest cover helpers for hashing, hex strings, arrays, lists, rectangles,
 * user lists and launch links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Intel.CFC.Protocol;
using Intel.CFC.Utils;
using Microsoft.Win32;
using Xunit;

namespace Intel.CFC.Tests
{
    /// <summary>
    /// The utilities that rest on the OS: the registry (Mono keeps it in files), DPAPI, the
    /// settings file, the network and the process's own command line.
    /// </summary>
    public class UtilsTests
    {
        private const string UniteUser = "HKEY_CURRENT_USER\\SOFTWARE\\Intel\\Unite";
        private const string InstallKey = "SOFTWARE\\Intel\\Intel(R) Unite(TM)";

        [Fact]
        public void PskIsStoredEncryptedAndReadBack()
        {
            using (var key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Intel\\Unite"))
            {
                // Passing false makes a missing value harmless, so the test starts with no key
                // stored and GetPSK returns null.
                key.DeleteValue(PSK.PSKKeyName, false);
            }
            Assert.Null(PSK.GetPSK());

            PSK.SetPSK("room-key-42");

            var stored = (string)Registry.GetValue(UniteUser, PSK.PSKKeyName, null);
            // The stored string must be neither equal to nor contain the plain hex of the key's
            // UTF-8 bytes, so SetPSK must transform it before storing.
            Assert.NotEqual(Encoding.UTF8.GetBytes("room-key-42").ToHexString(), stored);
            Assert.DoesNotContain(Encoding.UTF8.GetBytes("room-key-42").ToHexString(), stored);
            Assert.Equal("room-key-42", PSK.GetPSK());
        }

        [Fact]
        public void LogManagerWritesToTheFileThatTheRegistryNamesAndRaisesItsEvents()
        {
            var logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            using (var key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Intel\\Unite"))
            {
                key.SetValue("LogFile", logFile);
                key.Flush();
            }
            // The new domain copies this domain's setup so it can load the same assemblies.
            var domain = AppDomain.CreateDomain("logging", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // LogManager reads the registry once per process, so it starts anew in its own domain.
                domain.DoCallBack(LogInThisDomain);
                // DoCallBack has returned by now, so everything the other domain logged is in the
                // file.
                var log = File.ReadAllText(logFile);

                Assert.Contains("] Room opened", log);
                Assert.Contains("EXCEPTION: Sharing - outer failure", log);
                // The inner exception's message is written to its own entry, preceded by a space.
                Assert.Contains(" EXCEPTION: Sharing - inner cause", log);
                Assert.Contains("Telemetry: Share started - 3", log);
                // The handlers ran in the other domain, so their results are read back as strings
                // stored with SetData.
                Assert.Equal("Room opened|Sharing:outer failure|Telemetry: Share started - 3", domain.GetData("events"));
                Assert.Equal("Share started=3", domain.GetData("telemetry"));
            }
            finally
            {
                // The domain and its logger are unloaded before the registry value and log file
                // are removed.
                AppDomain.Unload(domain);
                using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Intel\\Unite", true))
                {
                    key.DeleteValue("LogFile", false);
                }
                File.Delete(logFile);
            }
        }

        private static void LogInThisDomain()
        {
            var events = new List<string>();
            var log = LogManager.Instance;
            // Each event is recorded as its message, plus a colon and the exception's message when
            // there is one. For example, the LogException call yields "Sharing:outer failure".
            log.OnLogEvent += (s, e) => events.Add(e.message + (e.exception == null ? "" : ":" + e.exception.Message));
            log.OnLogTelemetryEvent += (s, e) => AppDomain.CurrentDomain.SetData("telemetry", e.strEvent + "=" + e.count);

            log.LogString("Room opened");
            log.LogException("Sharing", new InvalidOperationException("outer failure", new IOException("inner cause")));
            log.LogTelemetry("Share started", 3);

            AppDomain.CurrentDomain.SetData("events", string.Join("|", events));
        }

        [Fact]
        public void LocalSettingsAreSavedAndLoadedAndACorruptFileLeavesTheDefaults()
        {
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UniteConfig", "config.xml");
            var saved = new LocalSettings { Username = "Ann Lee", CollectTelemetryData = false, AllowRemoteKeyboardMouse = true, AvatarBytes = new byte[] { 1, 2, 3 } };
            saved.Save();

            var loaded = new LocalSettings();
            loaded.Load();
            Assert.Equal("Ann Lee", loaded.Username);
            Assert.False(loaded.CollectTelemetryData);
            Assert.True(loaded.AllowRemoteKeyboardMouse);
            Assert.Equal(new byte[] { 1, 2, 3 }, loaded.AvatarBytes);

            // A truncated XML document must make Load keep the defaults: an empty Username and
            // telemetry collection on.
            File.WriteAllText(file, "<LocalSettings><Username>half");
            var defaults = new LocalSettings();
            defaults.Load();
            Assert.Equal("", defaults.Username);
            Assert.True(defaults.CollectTelemetryData);
            // Deleting the file lets later runs start without saved settings.
            File.Delete(file);
        }

        [Fact]
        public void InstallationDataComesFromTheRegistryOrIsNull()
        {
            // Passing false means a missing key does not throw, so the helpers are checked with no
            // installation data.
            Registry.LocalMachine.DeleteSubKeyTree(InstallKey, false);
            Assert.Null(InstallationDataHelper.InstallationPath);
            Assert.Null(InstallationDataHelper.InstallationDate);

            using (var key = Registry.LocalMachine.CreateSubKey(InstallKey))
            {
                key.SetValue("InstallPath", "/opt/unite");
                // Dates are stored as text in the current culture's format, and the helper must
                // parse them back to the same DateTime.
                key.SetValue("InstallDate", new DateTime(2026, 3, 4).ToString());
                key.SetValue("DriverInstallDate", new DateTime(2026, 5, 6).ToString());
            }
            try
            {
                Assert.Equal("/opt/unite", InstallationDataHelper.InstallationPath);
                Assert.Equal(new DateTime(2026, 3, 4), InstallationDataHelper.InstallationDate);
                Assert.Equal(new DateTime(2026, 5, 6), InstallationDataHelper.DriverInstallDate);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(InstallKey, false);
            }
        }

        [Fact]
        public void LaunchLinksAreParsedAndARemoteLinkWithoutPortFallsBackToLocalhost()
        {
            var parser = UniteURIParser.Instance;

            parser.ParseNewURI(new Uri("intelunite://room7.example.com:1234/join?hubCert=x&pin=99"));
            var uri = parser.CurrentURI;
            Assert.Equal("room7.example.com", uri.Host);
            Assert.Equal(1234, uri.Port);
            Assert.Equal("join", uri.Command);
            Assert.Equal("99", uri.GetParameterValue("pin"));
            // A missing parameter yields the supplied default instead.
            Assert.Equal("none", uri.GetParameterValue("absent", "none"));
            Assert.True(parser.IsGuest);

            // Without a port the link is treated as local, with port -1 and an empty command, and
            // the user is no longer a guest.
            parser.ParseNewURI(new Uri("intelunite://room7.example.com/join?hubCert=x"));
            Assert.True(parser.CurrentURI.isLocal);
            Assert.Equal(-1, parser.CurrentURI.Port);
            Assert.Equal("", parser.CurrentURI.Command);
            Assert.False(parser.IsGuest);

            // A scheme other than intelunite is also treated as local, even with a port and
            // command.
            parser.ParseNewURI(new Uri("http://room7.example.com:1234/join?hubCert=x"));
            Assert.True(parser.CurrentURI.isLocal);
        }

        [Fact]
        public void CommandLineFlagsAreFoundInTheProcessesOwnArguments()
        {
            var probe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CommandLineProbe.exe");
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + probe + "\" /MODE=fast=x /verbose") { UseShellExecute = false, RedirectStandardOutput = true });
            // All output is read before WaitForExit, so a full output pipe cannot block the child
            // while the test waits on it.
            var lines = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            process.WaitForExit();

            // The four printed lines are compared in order. The value read for /MODE=fast=x is
            // "fast", so it stops at the second '='.
            Assert.Equal(new[] { "fast", "FlagNotFoundException", "True False", "/MODE=fast=x /verbose" }, lines);
        }

        [Fact]
        public void NetworkListsThisMachinesOwnAddressesWithoutLoopback()
        {
            var addresses = Network.GetIpAddresses();

            Assert.DoesNotContain("127.0.0.1", addresses);
            foreach (var address in addresses)
            {
                // Binding a listener to port 0 lets the OS pick a free port; it succeeds only for
                // an address owned by this machine.
                var listener = new TcpListener(IPAddress.Parse(address), 0);
                listener.Start();
                listener.Stop();
                Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(address).AddressFamily);
            }
        }

        [Fact]
        public void AuthTokensIgnoreCaseAndHexAndArrayHelpersKeepTheirRules()
        {
            // The token is the SHA-256 of the upper-cased input followed by the upper-cased salt,
            // "AB12SALT", written as upper-case hex without dashes.
            var expected = BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes("AB12SALT"))).Replace("-", "");
            Assert.Equal(expected, CryptoHelper.CreateAuthToken("ab12", "salt"));
            Assert.Equal(expected, CryptoHelper.CreateAuthToken("AB12", "SALT"));

            Assert.Equal("0AFF", new byte[] { 0x0A, 0xFF }.ToHexString());
            // With an odd number of digits the trailing nibble is dropped, so "0AF" gives one
            // byte, 0x0A.
            Assert.Equal(new byte[] { 0x0A }, "0AF".HexStringToByteArray());
            Assert.Equal(new byte[] { 1, 2, 3 }, new byte[] { 1 }.AppendArray(new byte[] { 2, 3 }));
            Assert.ThrowsAny<Exception>(() => new byte[0].AppendArray(null));

            var list = new List<string> { "a", "b", "c" };
            // Index 2 holds "c"; it moves to the front and the others shift down, giving c, a, b.
            list.MoveItemAtIndexToTop(2);
            Assert.Equal(new[] { "c", "a", "b" }, list);

            var left = new System.Drawing.Rectangle(0, 0, 100, 50);
            // The right edge of the first rectangle (x = 100) meets the left edge of the second,
            // with the same top and height.
            Assert.True(left.IsAjacentTo(new System.Drawing.Rectangle(100, 0, 80, 50)));
            Assert.False(left.IsAjacentTo(new System.Drawing.Rectangle(100, 10, 80, 50)));

            var user = new CFC_User { User_Details = new UserDetails { uniqueId = Guid.NewGuid(), Role = new ModeratedMeetings.Role(2, "Moderator") } };
            // The first user has no details, and FindById must pass over it without throwing.
            var users = new List<CFC_User> { new CFC_User(), user };
            Assert.Same(user, users.FindById(user.User_Details.uniqueId));
            Assert.Null(users.FindById(Guid.NewGuid()));
            var info = users.ToUserInfoList();
            Assert.Equal(user.User_Details.uniqueId, info[1].UniqueId);
            Assert.Equal(2, info[1].RoleId);
            // A user without details or role gets a null RoleId, and a null list converts to an
            // empty one.
            Assert.Null(info[0].RoleId);
            Assert.Empty(((List<CFC_User>)null).ToUserInfoList());
        }
    }
}
