// Stand-in for Microsoft.WindowsCE.Forms, the handheld platform's own library, which a desktop
// machine does not have. There is no soft keyboard: InputPanel only keeps its flag. A Notification
// made visible shows a small window with its caption and text; its OK button raises
// ResponseSubmitted with the response "OK".
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        public bool Enabled { get; set; }
    }

    public delegate void ResponseSubmittedEventHandler(object sender, ResponseSubmittedEventArgs e);

    public class ResponseSubmittedEventArgs : EventArgs
    {
        private readonly string _Response;

        public ResponseSubmittedEventArgs(string response)
        {
            _Response = response;
        }

        public string Response
        {
            get { return _Response; }
        }
    }

    public class Notification
    {
        private Form _Window;

        public string Caption { get; set; }
        public string Text { get; set; }
        public Icon Icon { get; set; }
        public int InitialDuration { get; set; }
        public event ResponseSubmittedEventHandler ResponseSubmitted;

        public bool Visible
        {
            get { return _Window != null; }
            set
            {
                if (value && _Window == null) Show();
                else if (!value && _Window != null)
                {
                    Form window = _Window;
                    _Window = null;
                    window.Close();
                }
            }
        }

        private void Show()
        {
            _Window = new Form();
            _Window.Text = Caption;
            _Window.ClientSize = new Size(220, 110);
            _Window.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Label text = new Label();
            // The text is HTML: the window shows it without its tags.
            text.Text = Regex.Replace(Text ?? "", "<br>", "\n");
            text.Text = Regex.Replace(text.Text, "<[^>]*>", "");
            text.SetBounds(8, 8, 204, 64);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(70, 78, 80, 24);
            ok.Click += delegate
            {
                if (ResponseSubmitted != null) ResponseSubmitted(this, new ResponseSubmittedEventArgs("OK"));
            };
            _Window.Controls.Add(text);
            _Window.Controls.Add(ok);
            _Window.FormClosed += delegate { _Window = null; };
            _Window.Show();
        }
    }
}
