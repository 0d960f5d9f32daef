/*
 * Stand-in for WPF's PresentationFramework, which does not run under Mono. It holds only what
 * frmAlertWPF and Main use; ShowDialog writes "Title: Content" to standard output and returns.
 */
namespace System.Windows
{
    public enum WindowState
    {
        Normal
    }

    public class Window : System.Windows.Controls.ContentControl
    {
        public string Title { get; set; }

        public WindowState WindowState { get; set; }

        /// <summary>
        /// Prints the window instead of showing it.
        /// </summary>
        public bool? ShowDialog()
        {
            Console.WriteLine(Title + ": " + Content);
            return null;
        }
    }
}

namespace System.Windows.Controls
{
    public class ContentControl
    {
        public object Content { get; set; }
    }
}
