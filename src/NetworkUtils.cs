using System.Collections;
using System.IO;
using System.Net;

/// <summary>
/// Coroutine helpers that report connectivity through a callback of (connected, value). The ping
/// check reports connected at once without touching the network. The HTML check fetches
/// synchronously and reads at most the first 80 characters. It reports connected only if that text
/// contains the marker string. Errors and non-2xx responses give empty text, which reports not
/// connected.
/// </summary>
public class NetworkUtils : object {

	public IEnumerator CheckConnectionByPing(System.Action<bool, float> result, string url = "2001:4860:4860::8888") {
		result(true, 1f);
		yield break;
	}

	public IEnumerator CheckConnectionByGetHtml(System.Action<bool, float> result, string url = "http://google.com") {
		string html = GetHtmlFromUri(url);
		yield return 0;
		if(html.Contains("schema.org/WebPage") == false ) {
			result(false, 0);
		} else {
			result(true, 0);
		}
	}

	public string GetHtmlFromUri(string resource) {
		string html = string.Empty; 
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource); 
		try { 
			using(HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) 
			{
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200; 
				if(isSuccess) 
				{ 
					using(StreamReader sr = new StreamReader(resp.GetResponseStream())) 
					{ 
						char[] cs = new char[80]; 
						sr.Read(cs, 0, cs.Length); 
						foreach(char ch in cs) 
						{ 
							html += ch; 
						} 
					} 
				} 
			} 
		} 
		catch 
		{ 
			return string.Empty; 
		}

		return html; 
	}
}
