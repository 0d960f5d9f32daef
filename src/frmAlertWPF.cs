/*
 * The WPF alert that Program shows when IxdeRoEL.in is missing beside the executable.
 */
namespace VelleVex
{
    /// <summary>
    /// A window written in code, with a title and one sentence as its content.
    /// </summary>
    public class frmAlertWPF : System.Windows.Window
    {
        public frmAlertWPF()
        {
            Title = "VelleVex";
            Content = "IxdeRoEL.in was not found beside the program; please run its setup again.";
        }
    }
}
