/*
 * Shows a running game bound to the given view model and, when that view model is a GameViewModel,
 * navigates back to a new menu page once its game closes.
 */
using System.Windows;
using System.Windows.Controls;
using TicTacToeFrontEnd.ViewModels;

namespace TicTacToeFrontEnd;

/// <summary>
/// Interaction logic for GameView.xaml
/// </summary>
public partial class GameView : Page
{
    public GameView(object viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;

        if (viewModel is GameViewModel gameViewModel)
        {
            gameViewModel.OnGameClosed += () =>
            {
                Dispatcher.Invoke(() =>
                {
                    NavigationService?.Navigate(new MenuView());
                });
            };
        }
    }
}
