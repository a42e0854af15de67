/*
 * Checks the tool box database helpers using loopback sockets only. One test lets a listener take
 * the connection and hang up, another points at a closed port, and a third checks that licence
 * extraction is refused.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PMBB30ToolBox;
using Xunit;

namespace Tests.ToolBox
{
    public class ToolBoxDatabaseTests
    {
        private static TcpListener Listen()
        {
            // Port 0 lets the system pick a free loopback port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        /// <summary>A loopback port nothing listens on.</summary>
        internal static int FreePort()
        {
            TcpListener listener = Listen();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The OLE DB connection string targets the given loopback port with a two second connect
        /// timeout, so the failing calls end quickly.
        /// </summary>
        private static string SqlServer(int port) => $"Provider=SQLOLEDB;Data Source=127.0.0.1,{port};Initial Catalog=PMDB;User ID=pm;Password=pm;Connect Timeout=2";

        [Fact]
        public void TableCheckStripsTheOleDbProviderAndReachesTheServer()
        {
            // The stand-in "server" takes the connection and hangs up: the client got past its connection string.
            TcpListener listener = Listen();
            // The accepted client is closed at once, so the server side hangs up.
            Task accepted = listener.AcceptTcpClientAsync().ContinueWith(t => t.Result.Close());
            var error = Assert.Throws<ApplicationException>(() => new PMIBB30ToolBox().check_DB_Table_Exists("PM70_Image", SqlServer(((IPEndPoint)listener.LocalEndpoint).Port)));
            Assert.Equal("General Error in check_DB_Table_Exists", error.Message);
            // The wait proves that the client really opened a connection to the listener.
            Assert.True(accepted.Wait(5000));
            listener.Stop();
        }

        [Fact]
        public void LookUpsWithoutServerOrKnownTypeGiveTheirErrorOrEmptyValue()
        {
            string closed = SqlServer(FreePort());
            var box = new PMIBB30ToolBox();
            Assert.Equal("Error PRJC004: Data error.", Assert.Throws<ApplicationException>(() => box.Count_DB_TableContent("select 1", closed)).Message);
            Assert.Equal("Error PRJC004: Data error.", Assert.Throws<ApplicationException>(() => box.RetrunString_DB_TableContent("select 'x'", closed)).Message);
            // With the extra argument 5, the same calls return 0 or an empty string instead of
            // throwing.
            Assert.Equal(0, box.check_DB_Table_Exists("PM70_Image", closed, 5));
            Assert.Equal(0, box.Count_DB_TableContent("select 1", closed, 5));
            Assert.Equal("", box.RetrunString_DB_TableContent("select 'x'", closed, 5));
        }

        [Fact]
        public void LicenceExtractionIsRefused()
        {
            // The refusal shows as the return value 9999.
            Assert.Equal(9999, new PMIBB30ToolBox().Lizenz_extract("/tmp/pool", "/tmp/bin", "/tmp/tmp", 1));
        }
    }
}
