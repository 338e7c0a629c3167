// Stand-in for the game's web stats service (not engine API): answers the pages the game reports to
// on this machine with System.Net.HttpListener, hands out real ids from counters and logs each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine {
	public class StatsServer {
		public string BaseUrl;
		public List<string> requests = new List<string>();
		HttpListener listener;
		volatile bool stopped;
		int playthroughs, levelTimers;

		public static StatsServer Start(int port) {
			StatsServer server = new StatsServer();
			server.BaseUrl = "http://127.0.0.1:" + port + "/";
			server.listener = new HttpListener();
			server.listener.Prefixes.Add(server.BaseUrl);
			server.listener.Start();
			new Thread(server.Serve) { IsBackground = true }.Start();
			return server;
		}

		public void Stop() {
			stopped = true;
			listener.Stop();
			listener.Close();
		}

		void Serve() {
			while (!stopped) {
				try {
					Answer(listener.GetContext());
				} catch (Exception) when (stopped) {
					// stopped while waiting for a request or answering one
					return;
				}
			}
		}

		void Answer(HttpListenerContext context) {
			HttpListenerRequest request = context.Request;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
				body = reader.ReadToEnd();
			string entry = request.Url.AbsolutePath + request.Url.Query + (body.Length > 0 ? " " + body : "");
			lock (requests)
				requests.Add(entry);
			Console.WriteLine("[stats] " + request.HttpMethod + " " + entry);

			string reply = "OK";
			int status = 200;
			switch (request.Url.AbsolutePath) {
			case "/playthroughService.php":
				reply = Interlocked.Increment(ref playthroughs).ToString();
				break;
			case "/levelTimer.php":
				if (request.QueryString["status"] == "start")
					reply = Interlocked.Increment(ref levelTimers).ToString();
				break;
			case "/levelDeathLocation.php":
			case "/developmentDeath.php":
			case "/addToMailingList.php":
				break;
			default:
				status = 404;
				reply = "Not Found";
				break;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
