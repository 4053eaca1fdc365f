/*
 * Plays a local board against an AI on a SignalR hub. StartGame connects, picks the AI's side at
 * random and creates the board. After that, every human move, and every reset that leaves the AI
 * to move, sends the serialized board to the hub. The hub's ReceiveAIMove reply replaces the whole
 * GameInfo after a two-second pause, on the UI thread. Setters raise PropertyChanged for the view
 * model, and every OnError callback runs through the application dispatcher.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;
using Microsoft.AspNetCore.SignalR.Client;
using TicTacToe.Shared;

namespace TicTacToeFrontEnd.Models;

class AIService : IGameService
{
    private HubConnection? hubConnection;
    public event PropertyChangedEventHandler? PropertyChanged;
    private bool gameStarted = false;
    private bool lobbyClosed = false;
    private GameInfo? gameInfo;
    private bool canReset = true;
    /// <summary>
    /// Chosen at random when the connection starts and kept across resets.
    /// </summary>
    private PlayerTypes aiType;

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

    public bool CanReset
    {
        get => canReset;
        set
        {
            canReset = value;
            OnPropertyChanged(nameof(CanReset));
        }
    }

    /// <summary>
    /// Holds null until StartGame's connection succeeds, so reading it earlier yields null despite
    /// the non-null type.
    /// </summary>
    public GameInfo GameInfo
    {
        get => gameInfo!;
        set
        {
            gameInfo = value;
            OnPropertyChanged(nameof(GameInfo));
        }
    }

    public PlayerTypes AIType
    {
        get => aiType;
        set
        {
            aiType = value;
            OnPropertyChanged(nameof(AIType));
        }
    }

    public string LoadingMessage => "Connecting to AI...";

    public string CurrentTurnInfo => GetTurnInfo();

    /// <summary>
    /// Checks in priority order: a recorded winner, then a board with no empty cell (a draw), then
    /// whether the side to move is the AI's.
    /// </summary>
    private string GetTurnInfo()
    {
        if (GameInfo.Winner != PlayerTypes.None)
            return $"{GameInfo.Winner} won the game!";
        if (GameInfo.Board.Moves.Find(m => m.Player == PlayerTypes.None) == null)
            return "It's a draw!";
        if (GameInfo.Turn != AIType)
            return $"Your turn";
        else
            return $"AI's turn";
    }

    public void LeaveGame(Action<string> OnError)
    {
        // If no connection was built, the null-conditional skips the stop and neither OnError nor
        // LobbyClosed fires.
        hubConnection?.StopAsync().ContinueWith(t =>
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (t.IsFaulted)
                {
                    OnError(t.Exception?.Message ?? "Unknown error");
                    return;
                }

                LobbyClosed = true;
            });
        });
    }

    public void MakeMove(int col, int row, Action<string> OnError)
    {
        // Clicks are ignored while the AI is to move or once the game is won.
        if (GameInfo!.Turn == AIType || GameInfo.Winner != PlayerTypes.None)
            return;

        // Only an empty cell at the given position is taken; occupied or unknown positions leave
        // the board unchanged.
        var move = GameInfo.Board.Moves.Find(m => m.Row == row && m.Col == col && m.Player == PlayerTypes.None);
        if (move == null)
            return;

        // The human plays the side opposite AIType; for example, with AIType Player1 this cell
        // becomes Player2's.
        move.Player = AIType == PlayerTypes.Player1 ? PlayerTypes.Player2 : PlayerTypes.Player1;

        // Only two sides exist, so after a human move the turn always passes to the AI.
        GameInfo.Turn = AIType; // Switch turn
        GameInfo.Winner = GameInfo.Board.CheckIfWon();

        // The board is changed in place rather than replaced, so the notifications are raised by
        // hand.
        OnPropertyChanged(nameof(GameInfo));
        OnPropertyChanged(nameof(CurrentTurnInfo));

        // Turn now equals AIType, so this sends the board to the hub; the reply arrives later
        // through ReceiveAIMove.
        CheckIfAITurn(OnError);
    }

    public void ResetGame(Action<string> OnError)
    {
        GameInfo = new GameInfo();
        OnPropertyChanged(nameof(CurrentTurnInfo));

        // Whether the AI opens depends on the fresh board's Turn compared with the AIType kept
        // from StartGame.
        CheckIfAITurn(OnError);
    }

    public void StartGame(Action<string> OnError)
    {
        try
        {
            hubConnection = new HubConnectionBuilder()
                .WithUrl($"{ServerSettings.Url}/aihub")
                .WithAutomaticReconnect()
                .Build();

            // The pause runs in the handler, off the UI thread, and only the state change is
            // dispatched, so the window stays responsive while it waits.
            hubConnection?.On<string>("ReceiveAIMove", async (gameInfo) =>
            {
                // A payload that deserializes to null is dropped in the dispatched check below.
                GameInfo? game = JsonSerializer.Deserialize<GameInfo>(gameInfo);

                await Task.Delay(2000); // Delay for AI move to differentiate between AI and Human moves
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Replies for another lobby, such as those for a game reset during the pause,
                    // are dropped.
                    if (game == null || game.LobbyID != GameInfo!.LobbyID)
                        return;

                    GameInfo = game;
                    OnPropertyChanged(nameof(CurrentTurnInfo));
                });
            });

            // Side and board are set only after the connection succeeds; on failure OnError fires
            // and GameStarted stays false.
            hubConnection?.StartAsync().ContinueWith(t =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (t.IsFaulted)
                    {
                        OnError(t.Exception?.Message ?? "Unknown error");
                        return;
                    }

                    AIType = Random.Shared.Next(0, 2) == 0 ? PlayerTypes.Player1 : PlayerTypes.Player2; // Randomly assign AI to Player 1 or Player 2

                    // Side and GameInfo are set first so listeners reacting to GameStarted find a
                    // ready board and turn text.
                    GameInfo = new GameInfo();
                    GameStarted = true;

                    // If AI is player 1, make the first move
                    CheckIfAITurn(OnError);
                });
            });
        }
        catch (Exception ex)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                OnError?.Invoke(ex.Message);
            });
        }
    }

    /// <summary>
    /// async void means callers do not wait for the send, and any failure is reported through
    /// OnError instead of thrown; nothing is sent while it is the human's turn.
    /// </summary>
    private async void CheckIfAITurn(Action<string> OnError)
    {
        if (GameInfo!.Turn == AIType)
        {
            try
            {
                // The hub receives the board as JSON and the human's side as its integer enum
                // value.
                PlayerTypes humanPlayerType = AIType == PlayerTypes.Player1 ? PlayerTypes.Player2 : PlayerTypes.Player1;
                // The send is awaited, so a failed send reaches the catch too.
                await (hubConnection?.SendAsync("GetAIMove", JsonSerializer.Serialize(GameInfo), (int)humanPlayerType) ?? Task.CompletedTask);
            }
            catch
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnError?.Invoke("Failed to get AI move.");
                });
            }
        }
    }

    public void OnPropertyChanged([CallerMemberName] string name = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
