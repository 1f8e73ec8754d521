// Stand-in for the ProxyForm of the separate MG.BC.IServerLink assembly, which can't be had here:
// a plain Windows Forms dialog that asks for a user name and a password, with OK and Cancel.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MG.BC.IServerLink
{
    public class ProxyForm : System.Windows.Forms.Form
    {
        private TextBox userBox = new TextBox();
        private TextBox passwordBox = new TextBox();
        private bool canceled = true;

        public ProxyForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(300, 120);

            passwordBox.PasswordChar = '*';
            addRow("User name:", userBox, 10);
            addRow("Password:", passwordBox, 40);

            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(120, 80, 80, 26);
            ok.Click += delegate { canceled = false; Close(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.SetBounds(210, 80, 80, 26);
            cancel.Click += delegate { canceled = true; Close(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void addRow(String caption, TextBox box, int top)
        {
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(10, top + 3, 90, 20);
            box.SetBounds(100, top, 190, 22);
            Controls.Add(label);
            Controls.Add(box);
        }

        /// <summary>true unless the dialog was closed with OK</summary>
        public bool isCanceled()
        {
            return canceled;
        }

        public String getUsername()
        {
            return userBox.Text;
        }

        public String getPassword()
        {
            return passwordBox.Text;
        }
    }
}
