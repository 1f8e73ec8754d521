using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// A server that asks for credentials gets those the user enters in the dialog.
    /// </summary>
    public class CredentialsTests
    {
        [Fact]
        public void theServersCredentialsComeFromTheDialogAndAreKeptInCookies()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("ann:secret"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Thread server = new Thread(() =>
            {
                for (bool known = false; !known; )
                {
                    HttpListenerContext ctx = listener.GetContext();
                    known = expected.Equals(ctx.Request.Headers["Authorization"]);
                    ctx.Response.StatusCode = known ? 200 : 401;
                    if (!known)
                        ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"sample\"");
                    byte[] body = Encoding.ASCII.GetBytes(known ? "<context id=\"AUTH\"/>" : "");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            server.Start();

            Browser browser = new Browser();
            Window window = browser.openHtml("<html><body><object id=MGBC_ASSEMBLY></object><xml id=MGDATA><httpreq>requester</httpreq></xml></body></html>", url + "page.html");
            ClientManager client = PageTests.load(window);
            // the user types the credentials into the dialog and presses OK
            Thread user = new Thread(() =>
            {
                System.Windows.Forms.Form form;
                while ((form = Application.OpenForms.Count == 0 ? null : Application.OpenForms[0]) == null || !form.Visible)
                    Thread.Sleep(100);
                form.Invoke((MethodInvoker)(() =>
                {
                    int box = 0;
                    foreach (System.Windows.Forms.Control c in form.Controls)
                    {
                        if (c is TextBox)
                            c.Text = box++ == 0 ? "ann" : "secret";
                    }
                    ((IButtonControl)form.AcceptButton).PerformClick();
                }));
            });
            user.IsBackground = true;
            user.Start();
            client.getServer().callAppServer(false);
            listener.Stop();

            Assert.Equal("AUTH", client.getEventsManager().getContextId());
            Assert.Contains(ConstInterface.USER_SERVER_COOKIE + "=" + client.encryptString("ann"), window.document.cookie);
        }
    }
}
