// Stand-in for the application server: the engine is not rebuilt here. This program only serves
// the files of a small sample application and writes every request it gets to its log. It holds
// no application logic of its own.
//
// Usage:  mono AppServer.exe PORT [LOGFILE] [APPDIR]     (an empty "" argument takes the default)
//   PORT     listens on http://127.0.0.1:PORT/ only.
//   LOGFILE  the log, default "server.log" in the current folder; emptied at start.
//   APPDIR   the sample application's folder; default "stubs/server/app" relative to the
//            current folder when that exists, else the folder "app" next to the exe.
//
// Requests:
//   any request whose query has REQID=n&REQSTATUS=s is the client's recovery ping:
//     s=0: "<!--REQ_COMPLETE-->" when a reply for request id n was already sent,
//          else "<!--REQ_NOT_RECIEVED-->";
//     s=1: the reply kept for request id n again (404 when there is none).
//   GET /name   the file APPDIR/name (404 when missing; a path holding ".." is refused).
//   POST        the reply file that APPDIR/replies.txt names for the request: each line of it is
//               a text to look for in the request's XML (the DATA field decoded), a tab, and a
//               file of APPDIR; the first line whose text the request holds wins, else 404. A
//               POST with a REQID form field keeps its reply under that id for the pings.
// When the variable APP_SERVER_LOGIN holds USER:PASSWORD, a POST that does not carry those
// credentials (Basic) is answered 401, and the log names the user of each POST that does.
// It runs until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace AppServer
{
	class Program
	{
		static string appDir;
		static string login = Environment.GetEnvironmentVariable("APP_SERVER_LOGIN");
		static StreamWriter log;
		// Replies sent for a request id: the file's bytes and its content type.
		static Dictionary<string, KeyValuePair<byte[], string>> sent = new Dictionary<string, KeyValuePair<byte[], string>>();

		static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: AppServer.exe PORT [LOGFILE] [APPDIR]");
				return 2;
			}
			string logPath = args.Length > 1 && args[1] != "" ? args[1] : "server.log";
			if (args.Length > 2 && args[2] != "")
				appDir = args[2];
			else if (Directory.Exists(Path.Combine("stubs", "server", "app")))
				appDir = Path.Combine("stubs", "server", "app");
			else
				appDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app");
			appDir = Path.GetFullPath(appDir);

			log = new StreamWriter(new FileStream(logPath, FileMode.Create, FileAccess.Write, FileShare.Read), new UTF8Encoding(false));

			string prefix = "http://127.0.0.1:" + port + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("listening on " + prefix);
			Console.Out.Flush();

			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					handle(ctx.Request, ctx.Response);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					try { ctx.Response.StatusCode = 500; } catch (Exception) { }
				}
				try { ctx.Response.Close(); } catch (Exception) { }
			}
		}

		static void handle(HttpListenerRequest req, HttpListenerResponse resp)
		{
			List<KeyValuePair<string, string>> form = null;
			string request = "";
			StringBuilder entry = new StringBuilder();
			entry.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(' ')
				.Append(req.HttpMethod).Append(' ').Append(req.Url.PathAndQuery).Append('\n');
			if (req.HttpMethod == "POST")
			{
				string body;
				using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8))
					body = r.ReadToEnd();
				form = parseForm(body);
				foreach (KeyValuePair<string, string> f in form)
				{
					entry.Append("  ").Append(f.Key).Append('=').Append(f.Value).Append('\n');
					// the client writes the request's XML URL-encoded, with '@' for '%'
					if (f.Key == "DATA")
						request = WebUtility.UrlDecode(f.Value.Replace('@', '%'));
				}
				entry.Append("  request: ").Append(request).Append('\n');
			}
			bool refused = false;
			if (req.HttpMethod == "POST" && !string.IsNullOrEmpty(login))
			{
				string given = req.Headers["Authorization"];
				refused = given != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login));
				entry.Append(refused ? "  refused: no credentials of the login\n" : "  user: " + login.Split(':')[0] + "\n");
			}
			log.Write(entry.Append('\n').ToString());
			log.Flush();
			if (refused)
			{
				resp.StatusCode = 401;
				resp.AddHeader("WWW-Authenticate", "Basic realm=\"sample\"");
				return;
			}

			string reqId = req.QueryString["REQID"];
			string reqStatus = req.QueryString["REQSTATUS"];
			if (reqId != null && reqStatus != null)
			{
				KeyValuePair<byte[], string> kept;
				bool found = sent.TryGetValue(reqId, out kept);
				if (reqStatus == "1")
				{
					if (found) send(resp, kept.Key, kept.Value);
					else resp.StatusCode = 404;
				}
				else
					send(resp, Encoding.UTF8.GetBytes(found ? "<!--REQ_COMPLETE-->" : "<!--REQ_NOT_RECIEVED-->"), "text/html");
				return;
			}

			string file = null;
			if (req.HttpMethod == "POST")
				file = replyFor(request);
			else if (req.HttpMethod == "GET")
			{
				string rel = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/');
				if (rel.Length > 0 && !rel.Contains("..") && !rel.Contains("\\")
					&& File.Exists(Path.Combine(appDir, rel)))
					file = Path.Combine(appDir, rel);
			}
			if (file == null)
			{
				resp.StatusCode = 404;
				return;
			}

			byte[] content = File.ReadAllBytes(file);
			string type = contentType(file);
			if (form != null)
				foreach (KeyValuePair<string, string> f in form)
					if (f.Key == "REQID") sent[f.Value] = new KeyValuePair<byte[], string>(content, type);
			send(resp, content, type);
		}

		// The reply file that replies.txt names for the request's XML; null when none does.
		static string replyFor(string request)
		{
			string rules = Path.Combine(appDir, "replies.txt");
			if (!File.Exists(rules))
				return null;
			foreach (string line in File.ReadAllLines(rules))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0 && request.Contains(line.Substring(0, tab)))
				{
					string file = Path.Combine(appDir, line.Substring(tab + 1).Trim());
					return File.Exists(file) ? file : null;
				}
			}
			return null;
		}

		// The fields of an application/x-www-form-urlencoded body, URL-decoded, in their order.
		static List<KeyValuePair<string, string>> parseForm(string body)
		{
			List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				form.Add(new KeyValuePair<string, string>(name, value));
			}
			return form;
		}

		static string contentType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".html": return "text/html";
				case ".xml": return "text/xml";
				default: return "application/octet-stream";
			}
		}

		static void send(HttpListenerResponse resp, byte[] content, string type)
		{
			resp.StatusCode = 200;
			resp.ContentType = type;
			resp.ContentLength64 = content.Length;
			resp.OutputStream.Write(content, 0, content.Length);
		}
	}
}
