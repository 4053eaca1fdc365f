/*
 * Starts a game from the menu: the clicked button's Tag picks the online, offline or AI service, a
 * GameViewModel is built around it, and the page navigates to a GameView when that model reports
 * the game started.
 */
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;
using TicTacToe.Shared;
using TicTacToeFrontEnd.Models;
using TicTacToeFrontEnd.ViewModels;

namespace TicTacToeFrontEnd;

/// <summary>
/// Interaction logic for MenuView.xaml
/// </summary>
public partial class MenuView : Page
{
    public MenuView()
    {
        InitializeComponent();
    }

    private void LoadGameView(object sender, RoutedEventArgs e)
    {
        var btn = sender as Button;
        // The button stays disabled until the game closes, so repeated clicks cannot start a
        // second game meanwhile.
        btn!.IsEnabled = false;

        // A missing Tag counts as 0, the online mode; a Tag that is not an integer makes int.Parse
        // throw.
        IGameService gameService = int.Parse(btn.Tag?.ToString() ?? "0") switch
        {
            0 => new OnlineService(),
            1 => new OfflineService(),
            2 => new AIService(),
            _ => throw new InvalidOperationException("Invalid game mode selected.")
        };

        DataContext = new GameViewModel(gameService, (viewModel) =>
        {
            NavigationService?.Navigate(new GameView(viewModel));
        });

        if (DataContext is GameViewModel gameViewModel)
        {
            // When the game ends, the menu returns to idle: the button works again and the
            // finished view model is released.
            gameViewModel.OnGameClosed += () =>
            {
                btn.IsEnabled = true;
                DataContext = null;
            };
        }
    }
}
