// A plain stand-in for the game server's lobby hub: pairs two players and referees their game.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;
using TicTacToe.Shared;

namespace GameServer;

public class LobbyHub : Hub
{
    private class Lobby
    {
        public GameInfo Game = new();
        public string Player1 = "";
        public string? Player2;
        public IReadOnlyList<string> Players => Player2 == null ? [Player1] : [Player1, Player2];
    }

    // Hubs are created per call, so the lobbies live in static state.
    private static readonly object Sync = new();
    private static readonly Dictionary<string, Lobby> LobbyOf = new();
    private static Lobby? waiting;

    public async Task JoinLobby()
    {
        Lobby lobby;
        PlayerTypes side;
        string game;
        lock (Sync)
        {
            if (waiting == null)
            {
                lobby = waiting = new Lobby { Player1 = Context.ConnectionId };
                side = PlayerTypes.Player1;
            }
            else
            {
                lobby = waiting;
                lobby.Player2 = Context.ConnectionId;
                waiting = null;
                side = PlayerTypes.Player2;
            }
            LobbyOf[Context.ConnectionId] = lobby;
            game = JsonSerializer.Serialize(lobby.Game);
        }
        // The first player is the lobby's master, who may reset the game.
        await Clients.Caller.SendAsync("JoinedLobby", game, (int)side, side == PlayerTypes.Player1);
        if (side == PlayerTypes.Player2)
            await Clients.Clients(lobby.Players).SendAsync("StartGame");
    }

    public async Task MakeMove(int col, int row)
    {
        Lobby? lobby;
        string game;
        lock (Sync)
        {
            if (!LobbyOf.TryGetValue(Context.ConnectionId, out lobby))
                return;
            var info = lobby.Game;
            var side = lobby.Player1 == Context.ConnectionId ? PlayerTypes.Player1 : PlayerTypes.Player2;
            var move = info.Board.Moves.Find(m => m.Col == col && m.Row == row && m.Player == PlayerTypes.None);
            if (info.Turn != side || move == null || info.Winner != PlayerTypes.None)
                return;
            move.Player = side;
            info.Turn = side == PlayerTypes.Player1 ? PlayerTypes.Player2 : PlayerTypes.Player1;
            info.Winner = info.Board.CheckIfWon();
            game = JsonSerializer.Serialize(info);
        }
        await Clients.Clients(lobby.Players).SendAsync("GameUpdate", game);
    }

    public async Task ResetGame()
    {
        Lobby? lobby;
        string game;
        lock (Sync)
        {
            if (!LobbyOf.TryGetValue(Context.ConnectionId, out lobby))
                return;
            lobby.Game = new GameInfo();
            game = JsonSerializer.Serialize(lobby.Game);
        }
        await Clients.Clients(lobby.Players).SendAsync("ResetGame", game);
    }

    public Task LeaveLobby() => CloseLobby();

    public override Task OnDisconnectedAsync(Exception? exception) => CloseLobby();

    // Both players, the leaver included, are told the lobby closed; then it is dropped.
    private async Task CloseLobby()
    {
        Lobby? lobby;
        lock (Sync)
        {
            if (!LobbyOf.TryGetValue(Context.ConnectionId, out lobby))
                return;
            foreach (var player in lobby.Players)
                LobbyOf.Remove(player);
            if (waiting == lobby)
                waiting = null;
        }
        await Clients.Clients(lobby.Players).SendAsync("LobbyClosed");
    }
}
