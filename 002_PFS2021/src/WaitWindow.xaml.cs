using System.Windows;

namespace QUOTE2021
{
    /// <summary>
    /// Shown by btCarrello_Click while both workbooks load, and closed after.
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            InitializeComponent();
        }
    }
}
