// Stand-in for the engine's web requests (UnityEngine.WWW, WWWForm): a real HTTP GET, or a POST of a
// form when one is given, started on a background task at construction.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient();

		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		volatile bool done;
		public bool isDone { get { return done; } }

		public WWW(string url) : this(url, null) {
		}

		public WWW(string url, WWWForm form) {
			this.url = url;
			Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form) {
			try {
				HttpResponseMessage response = form == null
					? await client.GetAsync(url)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (System.Exception e) {
				text = "";
				error = e.Message;
			}
			done = true;
		}
	}
}
