/*
 * Starts a private slapd directory server and runs the toolbox's group lookups against it. The
 * server gets a temporary copy of the stubs/ldap configuration and is seeded through slapadd with
 * a base entry, two organizational units and two groups. It is shared by every test in the class
 * as an xUnit class fixture: it is built once before the first test and disposed after the last,
 * which stops the process and removes its folder. The membership test uses the local Unix groups
 * instead of the server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using PMBB30ToolBox;
using Xunit;

namespace Tests.ToolBox
{
    /// <summary>Starts Debian's slapd on 127.0.0.1 with stubs/ldap's configuration and two groups.</summary>
    public sealed class SlapdServer : IDisposable
    {
        public readonly string Url;
        private readonly Process slapd;
        /// <summary>
        /// A fresh folder per server instance holds the configuration, the LDIF file and the
        /// database, and Dispose deletes all of it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "slapd-" + Guid.NewGuid().ToString("N"));

        public SlapdServer()
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs", "ldap"))) stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            stubs = Path.Combine(stubs, "stubs", "ldap");
            Directory.CreateDirectory(Path.Combine(dir, "db"));
            string conf = Path.Combine(dir, "slapd.conf"), ldif = Path.Combine(dir, "data.ldif");
            // The placeholders are replaced so that the configuration points at the real stub
            // files and at this instance's folder.
            File.WriteAllText(conf, File.ReadAllText(Path.Combine(stubs, "slapd.conf")).Replace("@STUBS@", stubs).Replace("@DIR@", dir));
            // Entries are separated by blank lines, and each parent comes before its children so
            // the load can attach them.
            string entries = "dn: dc=example,dc=test\nobjectClass: dcObject\nobjectClass: organization\no: example\ndc: example\n\n";
            foreach (string ou in new[] { "Groups", "People" })
                entries += $"dn: ou={ou},dc=example,dc=test\nobjectClass: organizationalUnit\nou: {ou}\n\n";
            foreach (string cn in new[] { "Admins", "Users" })
                entries += $"dn: cn={cn},ou=Groups,dc=example,dc=test\nobjectClass: group\ncn: {cn}\n\n";
            File.WriteAllText(ldif, entries);
            // The database is loaded offline before slapd starts, and the wait makes sure the load
            // has finished first.
            Process.Start("/usr/sbin/slapadd", $"-q -f {conf} -l {ldif}").WaitForExit();

            int port = ToolBoxDatabaseTests.FreePort();
            // With -d 0 slapd stays in the foreground, so this Process is the server itself and
            // Kill stops it.
            slapd = Process.Start("/usr/sbin/slapd", $"-f {conf} -h ldap://127.0.0.1:{port}/ -d 0");
            // Polls for up to 100 attempts 100 ms apart, about ten seconds in all. If no
            // connection succeeds, the constructor still returns and the tests fail on connect.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { using (new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { }
            Url = $"LDAP://127.0.0.1:{port}/";
        }

        public void Dispose()
        {
            // The process is stopped and waited for before the folder is deleted, so the database
            // files are no longer held open.
            slapd.Kill();
            slapd.WaitForExit();
            Directory.Delete(dir, true);
        }
    }

    public class ToolBoxDirectoryTests : IClassFixture<SlapdServer>
    {
        private readonly SlapdServer server;
        public ToolBoxDirectoryTests(SlapdServer server) { this.server = server; }

        [Fact]
        public void GroupListHoldsTheGroupsUnderThePath()
        {
            string[] groups = new PMIBB30ToolBox().GetADGroupList(server.Url + "dc=example,dc=test");
            // Sorted because the directory does not guarantee the order of results.
            Array.Sort(groups);
            Assert.Equal(new[] { "cn=Admins", "cn=Users" }, groups);
        }

        [Fact]
        public void GroupListThrowsWithoutGroupsOrServer()
        {
            var box = new PMIBB30ToolBox();
            // The People unit holds no groups, so the lookup throws with this exact message; a
            // free port has no listener, so that lookup fails too.
            Assert.Equal("No groups found", Assert.ThrowsAny<Exception>(() => box.GetADGroupList(server.Url + "ou=People,dc=example,dc=test")).Message);
            int closedPort = ToolBoxDatabaseTests.FreePort();
            Assert.ThrowsAny<Exception>(() => box.GetADGroupList($"LDAP://127.0.0.1:{closedPort}/dc=example,dc=test"));
        }

        [Fact]
        public void UserGroupAnswersFromTheUnixGroups()
        {
            // id -gn prints the current user's primary group, which must therefore count as a
            // membership.
            var id = Process.Start(new ProcessStartInfo("id", "-gn") { RedirectStandardOutput = true, UseShellExecute = false });
            string group = id.StandardOutput.ReadToEnd().Trim();
            var box = new PMIBB30ToolBox();
            Assert.True(box.checkUserIsInGroup(group));
            Assert.False(box.checkUserIsInGroup("no-such-group-4711"));
            Assert.False(box.checkUserIsInGroup(""));
            // Everyone is expected to exist.
            Assert.True(box.CheckADGroupExists("Everyone"));
            Assert.False(box.CheckADGroupExists("no-such-group-4711"));
        }
    }
}
