using System.Windows;

namespace PFS2021
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {

    }
}
