using System.Windows;

namespace TicTacToeFrontEnd;
/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
