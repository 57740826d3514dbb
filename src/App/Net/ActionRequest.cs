/*
 * Base for action requests. Each request carries a type name and an Id, and turns its reply JSON
 * into a typed response.
 */
using App.Net.Api;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace App.Net
{
	public abstract class ActionRequest
	{
		protected ActionRequest(string method)
		{
			Type = method;
		}

		public int Id { get; set; }

		public string Type { get; private set; }

		public virtual ActionResponse ParseResponse(JObject data)
		{
			return new EmptyResponse();
		}

	    protected void ParseSystem(ActionResponse response, JObject data)
	    {
	        response.Message = (string)data["message"];
            response.Status = (string)data["status"];
	    }

	    /// <summary>
	    /// Builds a response by running the subclass ParseResponse and then copying the top-level
	    /// "message" and "status". If parsing throws, it falls back to a plain ActionResponse with
	    /// those fields. When the reply has no message, the exception text fills in. The stack
	    /// trace is logged rather than rethrown.
	    /// </summary>
	    public ActionResponse CreateResponse(JObject data)
		{
            ActionResponse result;
		    try
		    {
		        result = ParseResponse(data);
		        ParseSystem(result, data);
		    }
		    catch (System.Exception e)
		    {
		        result = new ActionResponse();
		        ParseSystem(result, data);
		        if (string.IsNullOrEmpty(result.Message))
		        {
		            result.Message = e.ToString();
		        }
                Debug.LogError(e.StackTrace);
		    }
            return result;
		}
	}
}
