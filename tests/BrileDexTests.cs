/*
 * Exercises the activation check and the update client against an HTTP listener on the loopback
 * address. FreePort picks a port that StartServer then serves on, and each server thread turns a
 * request path into a UTF-8 body until the listener is disposed. The update test depends on its
 * order of steps: it checks before any server runs, then checks, downloads and deletes while one
 * runs, and finally checks against a server that answers every path with an empty body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BrileDex;
using Xunit;

namespace Milon.Tests
{
    public class BrileDexTests
    {
        static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port. Stopping the probe frees
            // that port again, so another process could take it before the listener starts.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// An update server on this machine: answers each request with what answer gives for its path.
        /// </summary>
        static HttpListener StartServer(string prefix, Func<string, string> answer)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The loop blocks in GetContext. Disposing the listener at the end of the using block
            // makes that call throw, and the empty catch then ends the thread. IsBackground keeps
            // the thread from holding the test process open.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(answer(context.Request.Url.AbsolutePath));
                        // Setting the length before writing sends a fixed-length body rather than
                        // a chunked one.
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void ActivationRefusesWrongAndEmptyCodes()
        {
            // As SubWindow does it: an empty key.txt first, then the code the user typed.
            string key = DictionaryTests.NewFolder() + "\\key.txt";
            File.Create(key).Dispose();
            Assert.False(Authentication.IsAuthenticated(2, key));
            File.Delete(key);

            Assert.False(Authentication.IsAnswerOK("wrong", 2, key));
            Assert.False(Authentication.IsAnswerOK("", 2, key));
            Assert.False(File.Exists(key));
        }

        [Fact]
        public void UpdateIsCheckedDownloadedAndDeleted()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            string dir = DictionaryTests.NewFolder();
            EldarexUpdate update = new EldarexUpdate("milonsetup.msi", "1.0.0.0", dir, "LatestMilonVersion");
            update.UpdateURL = prefix + "LatestMilonVersion";
            // No listener runs on this port yet, so the check is expected to come back null rather
            // than true or false.
            Assert.Null(update.CheckVersionOnRemote());

            using (HttpListener server = StartServer(prefix,
                path => path.EndsWith(".msi") ? "installer" : "\"" + prefix + "milon.msi\""))
            {
                Assert.True(update.CheckVersionOnRemote());
                Assert.Equal(prefix + "milon.msi", update.MSIURL);
                Assert.False(update.HasAPandingVersion());

                update.DownloadLatestVersion();
                // The download finishes after the call returns, so this loop polls for the pending
                // file for up to 100 × 100 ms, about ten seconds.
                for (int i = 0; i < 100 && !update.HasAPandingVersion(); i++)
                    Thread.Sleep(100);
                Assert.True(update.HasAPandingVersion());
                Assert.Equal("installer", File.ReadAllText(dir + "\\milonsetup.msi"));
                // Once the download completes, only milonsetup.msi should remain in dir, with no
                // setup.tmp left behind.
                Assert.False(File.Exists(dir + "\\setup.tmp"));

                update.DeleteDownloadedMSI();
                Assert.False(update.HasAPandingVersion());
            }

            // An empty body is expected to give false, which is distinct from the null seen when
            // no server answers.
            using (HttpListener server = StartServer(prefix, path => ""))
                Assert.False(update.CheckVersionOnRemote());
        }
    }
}
