/*
 * Bridges a game service and the game page. Its menu, restart and move commands forward to the
 * service. It watches the service's PropertyChanged to report the start through the constructor's
 * callback, the close through OnGameClosed, and board changes through Moves. Each error callback
 * shows a message box and then raises OnGameClosed, so any service error ends the game view.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using TicTacToe.Shared.GameBoard;
using TicTacToeFrontEnd.Models;

namespace TicTacToeFrontEnd.ViewModels;

public class GameViewModel : INotifyPropertyChanged
{
    private IGameService gameService;

    public IGameService GameService
    {
        get { return gameService; }
        set { gameService = value; OnPropertyChanged(); }
    }

    private bool isLoading;
    public event Action? OnGameClosed;

    public bool IsLoading
    {
        get => isLoading;
        set { isLoading = value; OnPropertyChanged(); }
    }

    public ICommand MenuCommand { get; set; }

    public ICommand RestartCommand { get; set; }

    public ICommand MoveCommand { get; set; }

    /// <summary>
    /// A new collection is built on every read, so bindings see changes only when Moves is
    /// announced, which happens when the service reports GameInfo.
    /// </summary>
    public ObservableCollection<GameMove> Moves => new(GameService.GameInfo.Board.Moves);

    public GameViewModel(IGameService gameService, Action<object> OnGameStarted)
    {
        GameService = gameService;

        // Commands
        MenuCommand = new RelayCommand(() =>
        {
            // This callback runs only on error; a normal leave ends the game through the service's
            // LobbyClosed instead.
            gameService.LeaveGame((string err) =>
            {
                MessageBox.Show(err, "Error Leaving Game", MessageBoxButton.OK, MessageBoxImage.Error);
                OnGameClosed?.Invoke();
            });
        });

        RestartCommand = new RelayCommand(() =>
        {
            gameService.ResetGame((string err) =>
            {
                MessageBox.Show(err, "Error Resetting Game", MessageBoxButton.OK, MessageBoxImage.Error);
                OnGameClosed?.Invoke();
            });
        });

        MoveCommand = new ParameterCommand((obj) =>
        {
            // Parameters that are not a GameMove are ignored; only Col and Row are passed, and the
            // service decides which side fills the cell.
            if (obj is GameMove move)
            {
                GameService.MakeMove(move.Col, move.Row, (string err) =>
                {
                    MessageBox.Show(err, "Error Making Move", MessageBoxButton.OK, MessageBoxImage.Error);
                    OnGameClosed?.Invoke();
                });
            }
        });

        // Events
        gameService.PropertyChanged += (s, e) =>
        {
            // Only a change of GameStarted to true counts, and IsLoading then becomes false.
            if (e.PropertyName == nameof(IGameService.GameStarted) && gameService.GameStarted)
            {
                OnGameStarted?.Invoke(this);
                IsLoading = !gameService.GameStarted;
            }
            else if (e.PropertyName == nameof(IGameService.LobbyClosed) && gameService.LobbyClosed)
            {
                OnGameClosed?.Invoke();
            }
            else if (e.PropertyName == nameof(IGameService.GameInfo))
            {
                // Tells bindings to rebuild the Moves collection from the service's current board.
                OnPropertyChanged(nameof(Moves));
            }
        };

        // IsLoading is set and handlers are attached before StartGame, because a service may
        // report GameStarted synchronously, as the offline one does; setting IsLoading afterwards
        // would turn it back to true.
        IsLoading = true;
        gameService.StartGame((string err) =>
        {
            MessageBox.Show(err, "Error Starting Game", MessageBoxButton.OK, MessageBoxImage.Error);
            OnGameClosed?.Invoke();
        });
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
