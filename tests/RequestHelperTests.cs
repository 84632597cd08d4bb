/*
 * Exercises RequestHelper against the running service: each call returns the HttpWebResponse even
 * for a 404, so callers read the status code instead of catching an exception, and ReadResponse
 * turns the body into JSON text.
 */
using BelmeNo.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using Xunit;

namespace MelbeVel.Tests
{
    public class RequestHelperTests
    {
        [Fact]
        public void PostAnswersWithTheServiceJsonOrItsRefusal()
        {
            RequestHelper helper = new RequestHelper();

            HttpWebResponse signIn = helper.GetResponseFromPostRequest("api/Security/AuthenticateUser", "{\"UserName\":\"admin\",\"Password\":\"admin-pass\"}");
            Assert.Equal(HttpStatusCode.OK, signIn.StatusCode);
            // Sign-in answers with a JSON string, so the body deserializes to string and must not
            // be empty.
            Assert.NotEmpty(JsonConvert.DeserializeObject<string>(RequestHelper.ReadResponse(signIn)));

            HttpWebResponse unknown = helper.GetResponseFromPostRequest("api/PA/NoSuchRoute", "{}");
            Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
            // Responses that are not read are closed here to release the connection.
            unknown.Close();
        }

        [Fact]
        public void GetAnswersWithTheServiceJsonOrItsRefusal()
        {
            RequestHelper helper = new RequestHelper();

            HttpWebResponse gaps = helper.GetResponseFromPostRequestTypeGet("api/PA/GetCareGapsByPatient?patientId=3", null);
            Assert.Equal(HttpStatusCode.OK, gaps.StatusCode);
            var careGaps = JsonConvert.DeserializeObject<List<BelmeNo.Models.PatientCareGap>>(RequestHelper.ReadResponse(gaps));
            // Patient 3 must have exactly these two gaps, in this order.
            Assert.Equal(new[] { 1007, 1008 }, careGaps.ConvertAll(gap => gap.RevGapId));

            HttpWebResponse unknown = helper.GetResponseFromPostRequestTypeGet("api/PA/NoSuchRoute", null);
            Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
            unknown.Close();
        }
    }
}
