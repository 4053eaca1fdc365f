/*
 * Describes what the UI needs from a game backend: observable state flags, status text and a game
 * snapshot, plus commands that report failures by passing a message to an error callback.
 */
using System;
using System.ComponentModel;
using TicTacToe.Shared;

namespace TicTacToeFrontEnd.Models
{
    public interface IGameService : INotifyPropertyChanged
    {
        bool GameStarted { get; set; }
        bool LobbyClosed { get; set; }
        bool CanReset { get; set; }
        public string LoadingMessage { get; }
        public string CurrentTurnInfo { get; }
        GameInfo? GameInfo { get; set; }
        void StartGame(Action<string> OnError);
        void ResetGame(Action<string> OnError);
        void MakeMove(int col, int row, Action<string> OnError);
        void LeaveGame(Action<string> OnError);
    }
}
