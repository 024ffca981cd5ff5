// Stands in for the ad-configuration server that AdManager fetches (ad_manager.php): an HTTP server on this machine
// answering GET .../ad_manager.php?appId=... with the configuration kept beside this file (ad_manager.json).
// `dotnet run --project stubs/AdConfigServer [PORT]` serves on 127.0.0.1:PORT (8765 by default); tests call Start/Stop.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class AdConfigServer {
	static HttpListener listener;
	static int requests;

	// Configuration requests answered since Start.
	public static int Requests { get { return requests; } }

	public static string Configuration() {
		using (var stream = typeof(AdConfigServer).Assembly.GetManifestResourceStream("ad_manager.json"))
		using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
	}

	// Serves on prefix (e.g. http://127.0.0.1:8765/) the given configuration, or the one kept here.
	public static void Start(string prefix, string configuration = null) {
		byte[] body = Encoding.UTF8.GetBytes(configuration ?? Configuration());
		requests = 0;
		listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		var served = listener;
		new Thread(() => Serve(served, body)) { IsBackground = true }.Start();
	}

	public static void Stop() {
		if (listener != null) listener.Close();
		listener = null;
	}

	static void Serve(HttpListener served, byte[] body) {
		while (true) {
			HttpListenerContext context;
			try { context = served.GetContext(); } catch (Exception) { return; }
			var request = context.Request;
			var response = context.Response;
			Console.WriteLine("AdConfigServer: " + request.HttpMethod + " " + request.Url.PathAndQuery);
			if (request.HttpMethod != "GET" || !request.Url.AbsolutePath.EndsWith("/ad_manager.php")) {
				response.StatusCode = 404;
			} else if (string.IsNullOrEmpty(request.QueryString["appId"])) {
				response.StatusCode = 400;
			} else {
				Interlocked.Increment(ref requests);
				response.ContentType = "application/json";
				response.OutputStream.Write(body, 0, body.Length);
			}
			response.Close();
		}
	}

	static void Main(string[] args) {
		string port = args.Length > 0 ? args[0] : "8765";
		Start("http://127.0.0.1:" + port + "/");
		Console.WriteLine("AdConfigServer: serving http://127.0.0.1:" + port + "/ad_manager.php");
		Thread.Sleep(Timeout.Infinite);
	}
}
