/*
 * Sends batches of action requests to a remote HTTP endpoint. Replies become RequestBatchResponse
 * objects or localized error messages. SendRequestBatch serializes the batch to camelCase JSON and
 * starts the Send coroutine on Root.Instance, so the call returns before any reply arrives.
 * CreateWWRequest posts the JSON with an HMAC-SHA1 signature and asks for gzip, and GetResponse
 * inflates the body. Successful replies reach subscribers through OnBatchResponseReceived.
 * Transport failures, parse failures and handler exceptions go to OnError with a text and a flag
 * that is true only for server internal errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dbg;
using Ionic.Zlib;
using Lib.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Formatting = Newtonsoft.Json.Formatting;

namespace App.Net
{
    public class ServerConnection : IBatchServerLayer
    {
        public event Action<RequestBatchResponse> OnBatchResponseReceived;

        public event Action<string, bool> OnError;

        /// <summary>
        /// Static and shared by all instances. The constructor resets it to DefaultServerURL, so a
        /// value set before construction is overwritten.
        /// </summary>
        public static string ServerURL { get; set; }

        /// <summary>
        /// The URL every new instance sets ServerURL to; a start or a test may point it elsewhere.
        /// </summary>
        public static string DefaultServerURL = "https://api-server.example";
        public int Timeout { get; set; }
        private BaseLog log;

        /// <summary>
        /// Send compares these values against the HTTP status taken from the reply headers;
        /// LocalServer also uses INTERNAL_ERR.
        /// </summary>
        public static class ServerErrorCodes
        {
            public const int AUTH_ERR = 900;
            public const int DATA_ERR = 901;
            public const int PROCESSING_ERR = 902;
            public const int SIGNATURE_ERR = 903;
            public const int VERSION_ERR = 904;
            public const int INTERNAL_ERR = 500;
        }

        public ServerConnection()
        {
            log = Logging.Get("net");
            ServerURL = DefaultServerURL;
        }

        private static string MUFFIN = "SIGNATURE_SECRET_PLACEHOLDER";

        public void SendRequestBatch(RequestBatch batch)
        {
            var settings = new JsonSerializerSettings();
            // CamelCase names turn fields such as RequestId and SessionKey into "requestId" and
            // "sessionKey".
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            var data = JsonConvert.SerializeObject(batch, Formatting.None, settings);
            Root.Instance.StartCoroutine(Send(ServerURL + "/api", data, batch.Key));
        }

        private WWW CreateWWRequest(string url, string data)
        {
            var form = new WWWForm();
            form.AddField("data", data);
            // The signature is computed over the exact JSON string sent in "data", so both must
            // come from the same string.
            form.AddField("sig", HmacSHA1.CreateToken(data, MUFFIN));
            form.AddField("bundle_code", Version_Platform.BundleCode());
            var headers = form.headers;
            // GetResponse always inflates the body, so gzip is requested explicitly.
            headers.Add("Accept-Encoding", "gzip");
            headers.Add("User-Agent", "gzip");
            return new WWW(url, form.data, headers);
        }

        private string GetResponse(WWW response)
        {
            // The body is assumed to be gzip. A plain body would throw here, and Send's outer
            // catch would report it through OnError.
            byte[] result = GZipStream.UncompressBuffer(response.bytes);
            return Encoding.UTF8.GetString(result);
        }

        private IEnumerator Send(string url, string data, string key)
        {
            using (var www = CreateWWRequest(url, data))
            {
                // Yields until the WWW request finishes; a non-empty error selects the failure
                // branch below.
                yield return www;
                string error = www.error;
                if (string.IsNullOrEmpty(error))
                {
                    try
                    {
                        var response = GetResponse(www);
                        var parsed = JObject.Parse(response);

                        // These two fields are read for every reply, whatever its code.
                        var batchResponse = new RequestBatchResponse()
                        {
                            LastResponseId = (int) parsed["responseId"],
                            ResponseCode = (string) parsed["responseCode"],
                        };

                        if (batchResponse.ResponseCode == "OK")
                        {
                            // The server time is normalized to UTC.
                            batchResponse.Time = ((DateTime) parsed["time"]).ToUniversalTime();
                            // An "OK" reply is expected to carry an "updates" object; indexing
                            // into it would fail if it were absent.
                            var parsedUserProfileUpdates = (JObject) parsed["updates"]["userProfile"];
                            // Each userProfile entry becomes a key-to-object pair; if absent, an
                            // empty dictionary is used instead.
                            batchResponse.UserProfileUpdates = parsedUserProfileUpdates != null
                                ? parsedUserProfileUpdates.ToDictionary<KeyValuePair<string, JToken>, string, JObject>(x => x.Key, x => (JObject) x.Value)
                                : new Dictionary<string, JObject>();

                            batchResponse.MatchProfileUpdates = (JObject) parsed["updates"]["matchProfile"];

                            var parsedReactions = parsed["reactions"];
                            batchResponse.Reactions = parsedReactions != null
                                ? parsedReactions.ToObject<List<RequestBatchResponse.Reaction>>()
                                : new List<RequestBatchResponse.Reaction>();

                            // Since the assignment above never leaves UserProfileUpdates null,
                            // this block runs for every OK reply.
                            if (batchResponse.UserProfileUpdates != null)
                            {
                                var userUpdates = parsed["updates"];
                                if (userUpdates["world"] != null)
                                {
                                    // The world value is taken as text with every "~" turned into
                                    // a double quote, for example ~a~ becomes "a".
                                    batchResponse.World = userUpdates["world"]
                                        .ToString()
                                        .Replace("~", "\"");
                                }
                                batchResponse.Version = (string) userUpdates["worldVersion"];
                                batchResponse.Key = (string) userUpdates["key"];
                                batchResponse.SessionKey = (string) userUpdates["sessionKey"];
                            }
                        }

                        // Subscriber exceptions are logged here and rethrown to the outer catch,
                        // which logs again, raises OnError with the message and rethrows out of
                        // the coroutine.
                        try
                        {
                            if (OnBatchResponseReceived != null)
                            {
                                OnBatchResponseReceived(batchResponse);
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error("Process error: " + e.Message);
                            log.Error(e.StackTrace);
                            throw;
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("ServerConnection.Send: " + e.ToString());
                        if (OnError != null)
                        {
                            OnError(e.Message, false);
                        }
                        throw;
                    }
                }
                else
                {
                    log.Error("ServerConnection.Send: Net layer error: " + error);

                    // A name-resolution failure reports "no connection" and ends without reading
                    // status headers.
                    if (error.ToLower().Contains("couldn't resolve"))
                    {
                        OnError(Root.Instance.Text.GetText("STR_NO_CONNECTION"), false);
                        yield break;
                    }

                    int errorCode = -1;
                    string status;
                    // The STATUS header looks like "HTTP/1.1 903 Forbidden", so the second token,
                    // 903, becomes the code. If that token is not a number, TryParse sets
                    // errorCode to 0. The "500" fallback below then does not apply, and the
                    // default branch is used.
                    if (www.responseHeaders.TryGetValue("STATUS", out status))
                    {
                        int.TryParse(status.Split(' ')[1], out errorCode);
                    }
                    // Without a usable status header, a 500 in the error text still counts as an
                    // internal error.
                    if (errorCode == -1 && error.Contains("500"))
                    {
                        errorCode = ServerErrorCodes.INTERNAL_ERR;
                    }
                    // Signature and version errors both mean an outdated client. Only the
                    // internal-error case passes true as the second OnError argument.
                    switch (errorCode)
                    {
                        case ServerErrorCodes.SIGNATURE_ERR:
                        case ServerErrorCodes.VERSION_ERR:
                            OnError(Root.instance.Text.GetText("STR_OLD_CLIENT"), false);
                            break;
                        case ServerErrorCodes.AUTH_ERR:
                            OnError(Root.Instance.Text.GetText("STR_USER_DATA_NOT_FOUND"), false);
                            break;
                        case ServerErrorCodes.INTERNAL_ERR:
                            OnError(Root.Instance.Text.GetText("STR_SERVER_INTERNAL_ERROR"), true);
                            break;
                        default:
                            OnError(Root.instance.Text.GetText("STR_NO_SERVER"), false);
                            break;
                    }
                }
            }
        }
    }
}
