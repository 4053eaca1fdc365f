/*
 * Runs a two-player game on one machine with no network. StartGame and ResetGame install a fresh
 * GameInfo. MakeMove fills an empty cell for the side to move and then alternates turns. LeaveGame
 * only closes the lobby. No method here ever calls its OnError parameter.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TicTacToe.Shared;

namespace TicTacToeFrontEnd.Models;

class OfflineService : IGameService
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private bool gameStarted = false;
    private bool lobbyClosed = false;
    private GameInfo? gameInfo;

    public bool GameStarted
    {
        get => gameStarted;
        set
        {
            gameStarted = value;
            OnPropertyChanged(nameof(GameStarted));
        }
    }

    public bool LobbyClosed
    {
        get => lobbyClosed;
        set
        {
            lobbyClosed = value;
            OnPropertyChanged(nameof(LobbyClosed));
        }
    }

    public GameInfo GameInfo
    {
        get => gameInfo!;
        set
        {
            gameInfo = value;
            OnPropertyChanged();
            // The turn text is derived from GameInfo, so replacing the board refreshes it as well.
            OnPropertyChanged(nameof(CurrentTurnInfo));
        }
    }

    public bool CanReset { get; set; } = true;

    public string LoadingMessage => "Loading...";

    public string CurrentTurnInfo => GetTurnInfo();

    public void LeaveGame(Action<string> OnError)
    {
        LobbyClosed = true;
    }

    /// <summary>
    /// Checks in priority order: a recorded winner, then a board with no empty cell (a draw), then
    /// the side to move.
    /// </summary>
    private string GetTurnInfo()
    {
        if (GameInfo.Winner != PlayerTypes.None)
            return $"{GameInfo.Winner} won the game!";
        if (GameInfo.Board.Moves.Find(m => m.Player == PlayerTypes.None) == null)
            return "It's a draw!";
        return $"{GameInfo.Turn}'s turn";
    }

    public void MakeMove(int col, int row, Action<string> OnError)
    {
        var move = GameInfo.Board.Moves.Find(m => m.Col == col && m.Row == row && m.Player == PlayerTypes.None);
        // Occupied cells, unknown positions and moves after a win are ignored.
        if (move == null || GameInfo.Winner != PlayerTypes.None) return;

        move.Player = GameInfo.Turn;
        // Any Turn other than Player2 yields Player2, so sides alternate Player1, Player2,
        // Player1.
        GameInfo.Turn = GameInfo.Turn == PlayerTypes.Player2 ? PlayerTypes.Player1 : PlayerTypes.Player2;
        GameInfo.Winner = GameInfo.Board.CheckIfWon();

        // The board is changed in place, so listeners are notified by hand rather than through the
        // GameInfo setter.
        OnPropertyChanged(nameof(GameInfo));
        OnPropertyChanged(nameof(CurrentTurnInfo));
    }

    public void ResetGame(Action<string> OnError)
    {
        GameInfo = new GameInfo();
    }

    public void StartGame(Action<string> OnError)
    {
        GameInfo = new GameInfo();
        // GameInfo is set first so that navigation triggered by GameStarted finds a board ready.
        GameStarted = true;
    }

    public void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
