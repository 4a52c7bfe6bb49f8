// Stand-in for Unity's UnityEngine.WWW (engine not available here).
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// A real HTTP request through HttpClient: POST when there is post data, GET otherwise. A
	/// coroutine that yields it waits until the answer is in.
	/// </summary>
	public class WWW : IEnumerator
	{
		static HttpClient _client = new HttpClient();

		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null) {
				foreach (KeyValuePair<string, string> h in headers) {
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try {
				using (HttpResponseMessage response = await _client.SendAsync(request)) {
					_bytes = await response.Content.ReadAsByteArrayAsync();
					_responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						_responseHeaders[h.Key] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						_responseHeaders[h.Key] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (System.Exception e) {
				_error = e.Message;
			}
			_done = true;
		}

		/// <summary>Null when the request succeeded.</summary>
		public string error
		{
			get { return _done ? _error : null; }
		}

		public string text
		{
			get { return _done ? System.Text.Encoding.UTF8.GetString(_bytes) : string.Empty; }
		}

		public int size
		{
			get { return _done ? _bytes.Length : 0; }
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return _responseHeaders; }
		}

		// A yield instruction: the coroutine stays on it while MoveNext is true.
		object IEnumerator.Current
		{
			get { return null; }
		}

		bool IEnumerator.MoveNext()
		{
			return !_done;
		}

		void IEnumerator.Reset()
		{
		}
	}
}
