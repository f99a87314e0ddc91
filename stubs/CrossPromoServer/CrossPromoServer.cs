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

		// HttpListener cannot choose a port itself, so a free one is asked of the system first.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_listener = new HttpListener();
		m_listener.Prefixes.Add("http://" + Address + "/");
		m_listener.Start();

		HttpListener listener = m_listener;
		Thread thread = new Thread(delegate () { Serve(listener); });
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		m_listener.Close();
	}

	private void Serve(HttpListener listener)
	{
		while (listener.IsListening) {
			try {
				HttpListenerContext context = listener.GetContext();
				string body = null;
				if (context.Request.Url.AbsolutePath == "/services/clientbehaviour/clientbehaviour_v1.json") {
					body = BuildBehaviour(context.Request.QueryString["app"], context.Request.QueryString["language"], context.Request.QueryString["country"]);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(body != null ? body : "not found");
				context.Response.StatusCode = body != null ? 200 : 404;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			} catch (Exception) {
				// stopped, or the client went away
			}
		}
	}

	// The app's document without its segment list, plus "popups" from the first segment whose
	// languages and countries hold the request's; without one, popups are off. The segment's lists
	// go out as the popup's userSegmentation rules.
	private string BuildBehaviour(string app, string language, string country)
	{
		JsonNode document = m_documents[app != null ? app : "default"];
		if (document == null) {
			document = m_documents["default"];
		}
		JsonObject answer = document.DeepClone().AsObject();
		JsonArray segments = (JsonArray)answer["popupSegments"];
		answer.Remove("popupSegments");

		JsonObject popups = new JsonObject();
		popups["enabled"] = false;
		foreach (JsonNode segment in segments) {
			if (Lists(segment["languages"], language) && Lists(segment["countries"], country)) {
				popups = segment["popups"].DeepClone().AsObject();
				popups["userSegmentation"]["languages"] = segment["languages"].DeepClone();
				popups["userSegmentation"]["countries"] = segment["countries"].DeepClone();
				break;
			}
		}
		answer["popups"] = popups;
		return answer.ToJsonString();
	}

	private static bool Lists(JsonNode list, string value)
	{
		foreach (JsonNode item in (JsonArray)list) {
			if ((string)item == value) {
				return true;
			}
		}
		return false;
	}
}
