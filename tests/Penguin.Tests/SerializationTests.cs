using System.Collections.Generic;
using MiniJSON;
using Penguin.DM.Dbapi;
using SelmeVel;
using SelmeVel.Structure;
using Xunit;

namespace Penguin.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void RequestAndResponseTravelThroughSerializationAndJson()
        {
            var body = Json.Serialize(Serialization.Serialize(typeof(LoginRequest), new LoginRequest(42, 3, "ja")));
            var sent = (Dictionary<string, object>)Json.Deserialize(body);
            Assert.Equal(42L, sent["user_id"]);
            Assert.Equal(3L, sent["auth_count"]);
            Assert.Equal("ja", sent["mask"]);

            var answer = "{\"session_key\":\"k\",\"user_model\":{\"user_mission_by_mission\":[2,{\"mission\":2,\"stage\":5}]},"
                + "\"terms_of_use_version\":7,\"time_offline\":0,\"total_time_online\":12}";
            var response = (LoginResponse)Serialization.Deserialize(typeof(LoginResponse), (Dictionary<string, object>)Json.Deserialize(answer));
            Assert.Equal("k", response.SessionKey);
            Assert.Equal(7, response.TermsOfUseVersion);
            Assert.Null(response.Age);
            Assert.Equal(5, response.UserModel.UserMissionByMission[Mission.StoryUnlock].Stage);
        }
    }
}
