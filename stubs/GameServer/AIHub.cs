// A plain stand-in for the game server's AI hub: the computer takes the first empty cell.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;
using TicTacToe.Shared;

namespace GameServer;

public class AIHub : Hub
{
    public Task GetAIMove(string gameInfo, int humanSide)
    {
        var game = JsonSerializer.Deserialize<GameInfo>(gameInfo)!;
        var human = (PlayerTypes)humanSide;
        var move = game.Board.Moves.Find(m => m.Player == PlayerTypes.None);
        if (game.Winner == PlayerTypes.None && move != null)
        {
            move.Player = human == PlayerTypes.Player1 ? PlayerTypes.Player2 : PlayerTypes.Player1;
            game.Turn = human;
            game.Winner = game.Board.CheckIfWon();
        }
        return Clients.Caller.SendAsync("ReceiveAIMove", JsonSerializer.Serialize(game));
    }
}
