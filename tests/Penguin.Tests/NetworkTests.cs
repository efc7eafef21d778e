using System;
using System.Collections.Generic;
using System.IO;
using Jackpot.Network;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// Jackpot.Network as DMHttpApi uses it: Binary requests go HTTPService → WebClientWorker → WebClient over HTTP.
    /// </summary>
    [Collection("Engine")]
    public class NetworkTests
    {
        [Fact]
        public void MoreRequestsThanWorkersAllReachTheirHandlersWithTheStatus()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-network-test"));
            EngineHost.Reset();
            var server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            server.Start();
            try
            {
                var statuses = new List<HTTPStatus>();
                for (var i = 0; i < Jackpot.Network.Config.WebClientConnectionPoolSize + 2; i++)
                {
                    // unsigned: the server refuses it with 401, which reaches the error handler
                    var request = new HTTPRequest(server.Url + "/home/fetchHomeInfo?p=a", HTTPMethod.Post, HTTPRequestType.Binary);
                    request.SetRawBody(new byte[] { 0x5b, 0x5d });
                    request.ResponseHandler = (sender, response) => statuses.Add(response.Status);
                    request.ErrorHandler = (sender, response) => statuses.Add(response.Status);
                    request.Send();
                }
                for (var frame = 0; frame < 500 && statuses.Count < Jackpot.Network.Config.WebClientConnectionPoolSize + 2; frame++)
                {
                    EngineHost.RunFrame();
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Equal(Jackpot.Network.Config.WebClientConnectionPoolSize + 2, statuses.Count);
                Assert.All(statuses, status => Assert.Equal((HTTPStatus)401, status));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
