/*
 * A TextBox that shows everything written to Console.Out. On construction it replaces the
 * process-wide console writer with a FeedbackWriter bound to the box and keeps the previous
 * writer, so disposal can hand output back to it. FeedbackWriter turns each write into an
 * AppendText call, moving it onto the UI thread with BeginInvoke when called from another thread.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

namespace VelroRia.Controls 
{
    public class ConsoleTextBox : TextBox
    {
        // Implementation of TextWriter
        private FeedbackWriter writer; 

        /// <summary>
        /// Console.Out as it was before this box took it over.
        /// </summary>
        private TextWriter writer0;

        #region Constructor

        public ConsoleTextBox()
        {
            InitializeComponent();
            InitializeTextWriter();

            this.ScrollBars = ScrollBars.Vertical;

        }

        public ConsoleTextBox(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            InitializeTextWriter();
            
            
        }

        void InitializeTextWriter()
        {
            writer = new FeedbackWriter(this);
            writer0 = Console.Out;
            // Console.SetOut is process-wide, so the most recently constructed ConsoleTextBox
            // receives all console output.
            Console.SetOut(writer);
        }
        #endregion

        #region Destructor
        protected override void Dispose(bool disposing)
        {
            if (writer != null)
            {
                writer.Dispose();
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    if (writer0 != null)
                    {
                        // Hands console output back to the writer captured at construction.
                        Console.SetOut(writer0);
                    }
                }
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }

    internal sealed class FeedbackWriter : TextWriter {

        delegate void WriterDelegate(string text);
        TextBox textbox;

        /// <summary>
        /// Only Write(char), Write(string) and WriteLine(string) are overridden; other TextWriter overloads are
        /// routed through them.
        /// </summary>
        internal FeedbackWriter(TextBox textbox) : base() {
            this.textbox = textbox;
        }

        public override Encoding Encoding {
            get {return Encoding.Default;}
        }

        public override void Write(string value) {
            if (value == null) {
                return;
            }
            // A bare \n is widened to NewLine so the box shows line breaks; for example, "a\nb"
            // becomes "a\r\nb" when NewLine is "\r\n".
            ApendText(value.Replace("\n", NewLine));
        }

        public override void Write(char value) {
            ApendText(value.ToString());
        }

        public override void WriteLine(string value) {
            Write(value);
            ApendText(NewLine);
        }

        void ApendText(string text) {
            // Text written after the box is disposed is dropped without error.
            if (!textbox.IsDisposed)
            {
                if (textbox.InvokeRequired)
                {
                    // BeginInvoke queues this same method on the box's UI thread and returns at
                    // once, so background writers do not wait for the UI.
                    textbox.BeginInvoke(new WriterDelegate(ApendText), new object[] { text });
                    return;
                }

                textbox.AppendText(text);
            }
        }
    }
}
