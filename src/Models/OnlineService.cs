/*
 * Runs an online game over a SignalR hub connection and exposes server state to a WPF UI through
 * property-change notifications. StartGame builds the connection, registers handlers for server
 * messages, starts it and asks to join a lobby. Each handler replaces state on the UI dispatcher,
 * and replacing GameInfo also signals CurrentTurnInfo. MakeMove, ResetGame and LeaveGame only send
 * requests, so local state changes only when the server pushes a message. Failures while
 * connecting or sending are passed as a message to the caller's OnError on the UI thread.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using TicTacToe.Shared;
using GameBoard = TicTacToe.Shared.GameBoard;

namespace TicTacToeFrontEnd.Models
{
    internal class OnlineService : IGameService
    {
        /// <summary>
        /// Null until StartGame runs; before that the send methods complete at once without sending
        /// anything.
        /// </summary>
        HubConnection? connection;
        GameInfo? gameInfo;
        /// <summary>
        /// The side the server assigned to this client in JoinedLobby, compared with the current
        /// turn to decide whose move it is.
        /// </summary>
        PlayerTypes player;
        bool gameStarted;
        bool lobbyClosed;
        bool canReset;

        public bool GameStarted
        {
            get
            {
                return gameStarted;
            }
            set
            {
                gameStarted = value;
                OnPropertyChanged();
            }
        }

        public bool LobbyClosed
        {
            get
            {
                return lobbyClosed;
            }
            set
            {
                lobbyClosed = value;
                OnPropertyChanged();
            }
        }

        public bool CanReset
        {
            get
            {
                return canReset;
            }
            set
            {
                canReset = value;
                OnPropertyChanged();
            }
        }

        public GameInfo? GameInfo
        {
            get
            {
                return gameInfo;
            }
            set
            {
                gameInfo = value;
                OnPropertyChanged();
                // The turn text is computed from GameInfo, so bindings to it must be told to
                // re-read it whenever a new snapshot is set.
                OnPropertyChanged(nameof(CurrentTurnInfo));
            }
        }

        public PlayerTypes Player
        {
            get
            {
                return player;
            }
            set
            {
                player = value;
                OnPropertyChanged();
            }
        }

        public string LoadingMessage => "Waiting for Lobby...";

        public string CurrentTurnInfo => GetTurnInfo();

        /// <summary>
        /// Starts connecting without awaiting it, so this returns before the lobby is joined;
        /// connection errors reach OnError later.
        /// </summary>
        public void StartGame(Action<string>? OnError)
        {
            ConnectToLobby(OnError);
        }

        /// <summary>
        /// Requires GameInfo and its Board to be set. The checks run in order: a winner takes
        /// precedence over a full board, a board with no cell still owned by None is a draw, and
        /// otherwise the text depends on whether Turn matches this client's Player, e.g. Turn X
        /// with Player O gives "X's turn".
        /// </summary>
        private string GetTurnInfo()
        {
            if (GameInfo!.Winner != PlayerTypes.None)
                return $"{GameInfo.Winner} won the game!";

            GameBoard.GameMove? emptyCell = GameInfo!.Board!.Moves.Find(m => m.Player == PlayerTypes.None);
            if (emptyCell == null)
                return "It's a draw!";

            if (GameInfo.Turn != Player)
                return $"{GameInfo.Turn}'s turn";
            else
                return "Your turn";
        }

        private async Task ConnectToLobby(Action<string>? OnError)
        {
            try
            {
                connection = new HubConnectionBuilder()
                    .WithUrl($"{ServerSettings.Url}/lobbyhub")
                    .WithAutomaticReconnect()
                    .Build();

                // The game arrives as JSON text, the player as an int cast to PlayerTypes, and a
                // flag that becomes CanReset.
                connection.On<string, int, bool>("JoinedLobby", (gameInfo, player, master) =>
                {
                    // Hub handlers run off the UI thread; Invoke moves the state change onto the
                    // dispatcher so bound controls are updated on their own thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        GameInfo = JsonSerializer.Deserialize<GameInfo>(gameInfo);
                        Player = (PlayerTypes)player;
                        CanReset = master;
                    });
                });

                connection.On("StartGame", () =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        GameStarted = true;
                    });
                });

                connection.On<string>("ResetGame", (gameInfo) =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        GameInfo = JsonSerializer.Deserialize<GameInfo>(gameInfo);
                    });
                });

                connection.On<string>("GameUpdate", (gameInfo) =>
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            GameInfo = JsonSerializer.Deserialize<GameInfo>(gameInfo);
                        });
                    });

                connection.On("LobbyClosed", () =>
                {
                    // The lobby is gone for both players, so the connection is stopped rather than
                    // left open to reconnect.
                    _ = connection?.StopAsync();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        LobbyClosed = true;
                        MessageBox.Show("Lobby Closed! Returning to Main Menu...");
                    });
                });



                // Handlers are registered before starting so that no message sent right after
                // joining is missed; JoinLobby is invoked only once the connection is up.
                await connection.StartAsync();
                await connection.InvokeAsync("JoinLobby");
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnError?.Invoke(e.Message);
                });
            }
        }

        /// <summary>
        /// The caller gets no task to await, and with no connection yet the coalesced completed
        /// task makes this a no-op.
        /// </summary>
        public async void LeaveGame(Action<string>? OnError)
        {
            try
            {
                // The send is awaited, so a failed send reaches OnError too.
                await (connection?.SendAsync("LeaveLobby") ?? Task.CompletedTask);
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnError?.Invoke(e.Message);
                });
            }
        }


        public async void ResetGame(Action<string>? OnError)
        {
            try
            {
                await (connection?.SendAsync("ResetGame") ?? Task.CompletedTask);
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnError?.Invoke(e.Message);
                });
            }
        }

        public async void MakeMove(int col, int row, Action<string>? OnError)
        {
            try
            {
                // The board is not changed locally; any resulting change arrives as a new
                // GameUpdate snapshot.
                await (connection?.SendAsync("MakeMove", col, row) ?? Task.CompletedTask);
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnError?.Invoke(e.Message);
                });
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters raise the event
        /// without naming themselves.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
