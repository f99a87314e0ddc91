// Stand-in for the cross-promotion server (an ad service) that the RenmeRia library asks for its
// client behaviour. Written for this project; it listens on 127.0.0.1 only and reaches nothing
// outside this machine. The behaviour documents are data (behaviour.json, keyed by app id, with a
// "default" entry); each answer is the app's document with the popup segment that fits the
// request's language and country.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class CrossPromoServer
{
	private HttpListener m_listener;
	private JsonObject m_documents;

	public int Port { get; private set; }
	public string Address { get { return "127.0.0.1:" + Port; } }

	public void Start()
	{
		string file = Path.Combine(Path.GetDirectoryName(typeof(CrossPromoServer).Assembly.Location), "behaviour.json");
		m_documents = JsonNode.Parse(File.ReadAllText(file)).AsObject();

		// A free port is asked of the system; another process may take it before the bind, so retry.
		for (int attempt = 0; m_listener == null; attempt++) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try {
				listener.Start();
			} catch (HttpListenerException) {
				listener.Close();
				if (attempt >= 4) {
					throw;
				}
				continue;
			}
			m_listener = listener;
			Port = port;
		}

		Thread thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start(m_listener);
	}

	public void Stop()
	{
		if (m_listener != null) {
			m_listener.Close();
			m_listener = null;
		}
	}

	private void Serve(object state)
	{
		HttpListener listener = (HttpListener)state;
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return; // stopped
			}
			HttpListenerRequest request = context.Request;
			string body = null;
			if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/services/clientbehaviour/clientbehaviour_v1.json") {
				body = BuildBehaviour(request.QueryString["app"], request.QueryString["language"], request.QueryString["country"]);
			}
			context.Response.StatusCode = body != null ? 200 : 404;
			byte[] bytes = Encoding.UTF8.GetBytes(body != null ? body : "not found");
			context.Response.ContentType = body != null ? "application/json" : "text/plain";
			try {
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			} catch (Exception) {
				// the client went away
			}
		}
	}

	// The app's document without its segment list, plus "popups" from the first segment whose
	// languages and countries hold the request's; without one, popups are off. The segment's lists
	// go out as the popup's userSegmentation rules.
	private string BuildBehaviour(string app, string language, string country)
	{
		JsonNode document = m_documents[app ?? string.Empty];
		if (document == null) {
			document = m_documents["default"];
		}
		JsonObject answer = document.DeepClone().AsObject();
		JsonArray segments = answer["popupSegments"] as JsonArray;
		answer.Remove("popupSegments");

		JsonObject popups = null;
		if (segments != null) {
			foreach (JsonNode segment in segments) {
				if (Lists(segment["languages"], language) && Lists(segment["countries"], country)) {
					popups = segment["popups"].DeepClone().AsObject();
					JsonObject rules = popups["userSegmentation"].AsObject();
					rules["languages"] = segment["languages"].DeepClone();
					rules["countries"] = segment["countries"].DeepClone();
					break;
				}
			}
		}
		if (popups == null) {
			popups = new JsonObject();
			popups["enabled"] = false;
		}
		answer["popups"] = popups;
		return answer.ToJsonString();
	}

	private static bool Lists(JsonNode list, string value)
	{
		JsonArray array = list as JsonArray;
		if (array == null || value == null) {
			return false;
		}
		foreach (JsonNode item in array) {
			if (item != null && (string)item == value) {
				return true;
			}
		}
		return false;
	}
}
