using System.Windows;
using System.Windows.Controls;

namespace TicTacToeFrontEnd;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();

        // The menu is the first page shown; every game view navigates back to a fresh one.
        MainFrame.Navigate(new MenuView());
    }
}
