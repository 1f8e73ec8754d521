using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace browserClient
{
	/// <summary>
	/// The link to the application server. A request is the XML that ClientManager.buildXML
	/// builds, posted to the server's URL as the form fields CTX, SESSION, APPNAME and DATA (the
	/// XML URL-encoded, with '%' written '@'), as the page posts it; the reply is applied in place.
	/// A server or proxy that asks for credentials gets those that the page's cookies keep, else
	/// those the user enters in their dialog.
	/// </summary>
	class Server
	{
		private const int PROXY_SCREEN = 81;
		private const int SET_COOKIES = 82;
		private const int SERVER_SCREEN = 83;

		private readonly ClientManager clientManager;
		private FlowMonitorQueue flowMonitor;
		private NetworkCredential proxyCredentials;
		private NetworkCredential serverCredentials;
		private bool formCanceled = false;
		// whether the credentials kept in the page's cookies were tried
		private bool keptTried = false;
		// the result of the expression that the server evaluated last
		private string result;
		private long lastReqId = 0;

		protected internal Server(ClientManager clientManager)
		{
			this.clientManager = clientManager;
		}

		protected internal virtual void setFlowMonitor(FlowMonitorQueue flowMonitor)
		{
			this.flowMonitor = flowMonitor;
		}

		/// <summary>
		/// the URL of the server's requester: the page's &lt;httpreq&gt;, taken relative to the page
		/// </summary>
		protected internal virtual string getServerURL()
		{
			string httpReq = clientManager.getEventsManager().getHttpReq();
			string pageUrl = clientManager.getPageUrl();
			return httpReq == null ? pageUrl : new Uri(new Uri(pageUrl), httpReq.Trim()).ToString();
		}

		/// <summary>
		/// sends the request of the windows' commands and events, and applies the reply in place
		/// </summary>
		protected internal virtual void callAppServer(bool flag)
		{
			GUIManager guiManager = clientManager.getGUIManager();
			int currWnd = guiManager.getCurrWnd();
			execRequest();
			MGDataTable mgDataTab = clientManager.getMgDataTab();
			mgDataTab.startTasksIteration();
			Task task;
			while ((task = mgDataTab.getNextTask()) != null)
				task.refreshDisplay(false);
			clientManager.setCurrWindow(currWnd);
		}

		/// <summary>
		/// sends the request of the windows' commands and events, and reads the reply into the
		/// current window, with no display
		/// </summary>
		protected internal virtual void execRequest()
		{
			EventsManager eventsManager = clientManager.getEventsManager();
			GUIManager guiManager = clientManager.getGUIManager();
			string request = clientManager.buildXML(null);
			// a reply that holds no result leaves none
			result = null;
			clientManager.writeQcToLog("\nMESSAGE TO SERVER: \n" + request);
			string data = HttpUtility.UrlEncode(guiManager.getEncoding().GetBytes(request)).Replace("'", "%27").Replace("%", "@");
			string fields = "CTX=" + HttpUtility.UrlEncode(eventsManager.getContextId()) + "&SESSION=" + eventsManager.getSessionCount()
				+ "&APPNAME=" + HttpUtility.UrlEncode(clientManager.getEnvironment().getSystem()) + "&DATA=" + HttpUtility.UrlEncode(data);
			// the wait cursor while the server answers
			guiManager.setCursorNow(true, guiManager.getCurrWnd());
			string reply;
			try
			{
				reply = send(getServerURL(), fields);
			}
			finally
			{
				guiManager.setCursorNow(false, guiManager.getCurrWnd());
			}
			eventsManager.setSessionCount(eventsManager.getSessionCount() + 1);
			clientManager.writeQcToLog("\nREPLY FROM SERVER: \n" + reply);
			if (!clientManager.isScrambled() && !reply.Trim().StartsWith(ConstInterface.TAG_OPEN))
				clientManager.setScramble();
			if (clientManager.isScrambled())
				reply = clientManager.getXMLParser().unScramble(reply);
			clientManager.initData(reply, guiManager.getCurrWnd(), true, true, null, null);
		}

		/// <summary>
		/// posts the fields (or gets the URL when there are none) and returns the answer; a server
		/// or proxy that asks for credentials gets those the page's cookies keep, once, and those
		/// the user enters, up to ConstInterface.MAX_RETRY_COUNT times, unless the user cancels
		/// </summary>
		private string send(string url, string fields)
		{
			for (int attempt = 0; ; attempt++)
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				if (serverCredentials != null)
					request.Credentials = serverCredentials;
				if (proxyCredentials != null && request.Proxy != null)
					request.Proxy.Credentials = proxyCredentials;
				if (fields != null)
				{
					byte[] body = Encoding.ASCII.GetBytes(fields);
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = body.Length;
					using (Stream stream = request.GetRequestStream())
						stream.Write(body, 0, body.Length);
				}
				try
				{
					using (WebResponse response = request.GetResponse())
					using (StreamReader reader = new StreamReader(response.GetResponseStream(), clientManager.getGUIManager().getEncoding()))
					{
						string answer = reader.ReadToEnd();
						if (attempt > 0)
							keepCredentials();
						return answer;
					}
				}
				catch (WebException e)
				{
					HttpWebResponse response = e.Response as HttpWebResponse;
					if (response == null || attempt >= ConstInterface.MAX_RETRY_COUNT
						|| (response.StatusCode != HttpStatusCode.Unauthorized && response.StatusCode != HttpStatusCode.ProxyAuthenticationRequired))
						throw;
					response.Close();
					// the credentials kept in the page's cookies go first: the user is asked when
					// there are none, or when they are refused
					if (!keptTried)
					{
						keptTried = true;
						if (takeKeptCredentials())
							continue;
					}
					int screen = response.StatusCode == HttpStatusCode.Unauthorized ? SERVER_SCREEN : PROXY_SCREEN;
					GUIManager guiManager = clientManager.getGUIManager();
					guiManager.callCSCommand(screen, new object[]{null, url}, guiManager.getCurrWnd());
					if (formCanceled)
						throw;
				}
			}
		}

		/// <summary>
		/// keeps the credentials that were taken in the page's cookies, encrypted
		/// </summary>
		private void keepCredentials()
		{
			GUIManager guiManager = clientManager.getGUIManager();
			if (proxyCredentials != null)
				guiManager.callCSCommand(SET_COOKIES, new object[]{null, proxyCredentials.UserName, proxyCredentials.Password, proxyCredentials.Domain,
					ConstInterface.USER_PROXY_COOKIE, ConstInterface.PASSWORD_PROXY_COOKIE, ConstInterface.DOMAIN_PROXY_COOKIE}, guiManager.getCurrWnd());
			if (serverCredentials != null)
				guiManager.callCSCommand(SET_COOKIES, new object[]{null, serverCredentials.UserName, serverCredentials.Password, serverCredentials.Domain,
					ConstInterface.USER_SERVER_COOKIE, ConstInterface.PASSWORD_SERVER_COOKIE, ConstInterface.DOMAIN_SERVER_COOKIE}, guiManager.getCurrWnd());
		}

		/// <summary>
		/// takes the credentials that the page's cookies keep (GUI command 80); it tells whether
		/// they keep any
		/// </summary>
		private bool takeKeptCredentials()
		{
			GUIManager guiManager = clientManager.getGUIManager();
			Hashtable cookies = new Hashtable();
			foreach (string cookie in guiManager.getCookies(guiManager.getCurrWnd()).Split(';'))
			{
				int eq = cookie.IndexOf('=');
				if (eq > 0)
					cookies[cookie.Substring(0, eq).Trim()] = cookie.Substring(eq + 1).Trim();
			}
			if (cookies.ContainsKey(ConstInterface.USER_PROXY_COOKIE))
				setProxyParams(kept(cookies, ConstInterface.USER_PROXY_COOKIE), kept(cookies, ConstInterface.PASSWORD_PROXY_COOKIE),
					kept(cookies, ConstInterface.DOMAIN_PROXY_COOKIE), null);
			if (cookies.ContainsKey(ConstInterface.USER_SERVER_COOKIE))
				setServerParams(kept(cookies, ConstInterface.USER_SERVER_COOKIE), kept(cookies, ConstInterface.PASSWORD_SERVER_COOKIE),
					kept(cookies, ConstInterface.DOMAIN_SERVER_COOKIE), null);
			return cookies.ContainsKey(ConstInterface.USER_PROXY_COOKIE) || cookies.ContainsKey(ConstInterface.USER_SERVER_COOKIE);
		}

		/// <summary>
		/// the text of the encrypted cookie of the name; empty when there is none
		/// </summary>
		private string kept(Hashtable cookies, string name)
		{
			return cookies.ContainsKey(name) ? clientManager.decryptString((string)cookies[name]) : "";
		}

		/// <summary>
		/// a new id for a request, so that the server can be asked about it
		/// </summary>
		protected internal virtual long generateReqId()
		{
			lock (this)
			{
				lastReqId = Math.Max(lastReqId + 1, (DateTime.Now.Ticks - 621355968000000000) / 10000);
				return lastReqId;
			}
		}

		/// <summary>
		/// asks the server about the request of the id: ConstInterface.REQ_IN_PROCESS,
		/// REQ_COMPLETE or REQ_NOT_RECIEVED, or EXCEPTION when it cannot be asked
		/// </summary>
		protected internal virtual string pingSrvr(string url, long reqId)
		{
			try
			{
				return send((url == null ? getServerURL() : url) + "?REQID=" + reqId + "&REQSTATUS=0", null);
			}
			catch (Exception e)
			{
				clientManager.writeErrorToLog("in Server.pingSrvr(): the server could not be asked about request " + reqId, e);
				return ConstInterface.EXCEPTION;
			}
		}

		protected internal virtual void setProxyParams(string username, string password, string domain, string extra)
		{
			proxyCredentials = new NetworkCredential(username, password, domain);
		}

		protected internal virtual void setServerParams(string username, string password, string domain, string extra)
		{
			serverCredentials = new NetworkCredential(username, password, domain);
		}

		/// <summary>
		/// whether the user cancelled the last credentials dialog
		/// </summary>
		protected internal virtual void setIsFormCanceled(bool canceled)
		{
			formCanceled = canceled;
		}

		protected internal virtual void setResult(string val)
		{
			result = val;
		}

		/// <summary>
		/// the result of the expression that the server evaluated last
		/// </summary>
		protected internal virtual string getResult()
		{
			return result;
		}
	}
}
