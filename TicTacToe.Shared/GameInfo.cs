using TicTacToe.Shared.GameBoard;

namespace TicTacToe.Shared;

/// <summary>
/// The state of one game, sent between the front end and the game server as JSON.
/// </summary>
public class GameInfo
{
    // Each new game gets its own ID, so replies meant for an earlier game can be told apart.
    public Guid LobbyID { get; set; } = Guid.NewGuid();
    public Board Board { get; set; } = new();
    public PlayerTypes Turn { get; set; } = PlayerTypes.Player1;
    public PlayerTypes Winner { get; set; } = PlayerTypes.None;
}
