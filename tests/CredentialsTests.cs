/*
 * Checks that a server asking for HTTP Basic credentials gets them from a login dialog, and that a
 * reloaded page reuses them without asking again. An HttpListener plays the server on a free
 * loopback port. It answers 401 with a challenge until a request carries the expected header, and
 * its loop ends after two such requests. A background thread plays the user: it waits for the
 * first visible form, fills its text boxes and clicks its accept button. It counts each dialog, so
 * the test can prove the reload took the credentials from the cookie the first call set.
 */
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
        public void theServersCredentialsComeFromTheDialogAndAreKeptForThePageLoadedAgain()
        {
            // Port 0 lets the system choose a free port. The probe is stopped at once so that
            // HttpListener can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // This is the only header the server accepts: "Basic " followed by the base64 of
            // "user:password" in ASCII, as HTTP Basic authentication defines it.
            string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("ann:secret"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Thread server = new Thread(() =>
            {
                // two requests with the credentials: the page's and the page's loaded again
                for (int served = 0; served < 2; )
                {
                    HttpListenerContext ctx = listener.GetContext();
                    bool known = expected.Equals(ctx.Request.Headers["Authorization"]);
                    // Only authenticated requests count, so the loop ends after two of them
                    // however many 401 replies came first.
                    served += known ? 1 : 0;
                    ctx.Response.StatusCode = known ? 200 : 401;
                    if (!known)
                        ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"sample\"");
                    // The accepted reply carries a context element, and its id "AUTH" is what the
                    // client takes as its context id below.
                    byte[] body = Encoding.ASCII.GetBytes(known ? "<context id=\"AUTH\"/>" : "");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            server.Start();

            const string PAGE = "<html><body><object id=MGBC_ASSEMBLY></object><xml id=MGDATA><httpreq>requester</httpreq></xml></body></html>";
            Browser browser = new Browser();
            // Every fetch returns the same page, so the reload rebuilds the same program against
            // the same url.
            browser.fetch = (page, post) => PAGE;
            Host.Host host = new Host.Host(browser, browser.openHtml(PAGE, url + "page.html"));
            // the user types the credentials into each dialog and presses OK
            int asked = 0;
            Thread user = new Thread(() =>
            {
                while (true)
                {
                    System.Windows.Forms.Form form;
                    // Polls every 100 ms until a form exists and is visible. The count check comes
                    // first because indexing an empty OpenForms would throw.
                    while ((form = Application.OpenForms.Count == 0 ? null : Application.OpenForms[0]) == null || !form.Visible)
                        Thread.Sleep(100);
                    asked++;
                    // The controls belong to the form's own thread, so they are filled through
                    // Invoke. The first TextBox gets the user name and the second gets the
                    // password.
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
                    // Waits until the dialog closes before looking again, so one dialog is counted
                    // only once.
                    while (form.Visible)
                        Thread.Sleep(100);
                }
            });
            // Background, so the endless loop does not keep the test process alive after the test
            // ends.
            user.IsBackground = true;
            user.Start();
            host.getClient().getServer().callAppServer(false);
            Assert.Equal("AUTH", host.getClient().getEventsManager().getContextId());
            // The user name is kept in the page's cookie only in the client's encrypted form.
            Assert.Contains(ConstInterface.USER_SERVER_COOKIE + "=" + host.getClient().encryptString("ann"), browser.windows[0].document.cookie);

            // the page loaded again takes them from its cookies: the user is not asked again
            host.act("reload");
            host.getClient().getServer().callAppServer(false);
            // The listener is stopped only after the second authenticated request, which is the
            // request that ends the server thread's loop.
            listener.Stop();
            Assert.Equal("AUTH", host.getClient().getEventsManager().getContextId());
            Assert.Equal(1, asked);
        }
    }
}
