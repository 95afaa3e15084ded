/*
 * Tests HubClient.Get against a loopback HttpListener that answers a single request. A successful
 * answer must be parsed into projects, and the request must carry Basic authorization on the
 * getProjects path. Failing status codes must become the matching hub exception types. Each test
 * starts the answering task before calling Get and awaits it afterwards.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using IQLogger.HubIntegration;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class HubClientTest
    {
        /// <summary>
        /// Two projects, the first with one drillhole, the second with none.
        /// </summary>
        private const string Projects = "[{\"Project\":\"Copper Hill\",\"Drillholes\":[{\"DrillholeID\":\"CH001\"}]},{\"Project\":\"Iron Creek\"}]";

        /// <summary>
        /// Answers one request on loopback with the given status and body, and gives back the
        /// request's path and authorization.
        /// </summary>
        private static async Task<(string Path, string Authorization)> AnswerOnce(HttpListener listener, int status, string body)
        {
            // Waits for the client's request; started before Get is called, so the listener is
            // already waiting when the request arrives.
            var context = await listener.GetContextAsync();
            var request = (context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"]);
            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return request;
        }

        private static HttpListener StartListener(out string url)
        {
            // Port 0 lets the system pick a free port, which is then released for HttpListener to
            // take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            return listener;
        }

        [Test]
        public async Task GetReturnsTheProjectsTheHubSendsWithBasicAuthorization()
        {
            using (var listener = StartListener(out var url))
            {
                var answer = AnswerOnce(listener, 200, Projects);

                var projects = await new HubClient().Get(new HubConnectionData("user", "secret", url, null));

                var (path, authorization) = await answer;
                path.ShouldBe("/tools/v1/iqlogger/getProjects");
                // Expected header: Basic followed by the Base64 of user:secret encoded as UTF-8.
                authorization.ShouldBe("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:secret")));
                projects.Count.ShouldBe(2);
                projects[0].Project.ShouldBe("Copper Hill");
                projects[0].Drillholes[0].DrillholeID.ShouldBe("CH001");
            }
        }

        [TestCase(401, typeof(InvalidUserNamePasswordException))]
        [TestCase(403, typeof(UnauthorisedException))]
        [TestCase(500, typeof(FailedException))]
        public async Task FailedAnswersBecomeTheHubExceptions(int status, Type exceptionType)
        {
            using (var listener = StartListener(out var url))
            {
                var answer = AnswerOnce(listener, status, "refused");

                // Each status maps to one type: 401 to InvalidUserNamePasswordException, 403 to
                // UnauthorisedException, 500 to FailedException. ShouldBeOfType checks the exact
                // type, not a base class.
                var exception = await Should.ThrowAsync<Exception>(() => new HubClient().Get(new HubConnectionData("user", "wrong", url, null)));

                exception.ShouldBeOfType(exceptionType);
                // Awaited so that a failure while answering surfaces, and so the listener is not
                // disposed while it is still answering.
                await answer;
            }
        }
    }
}
