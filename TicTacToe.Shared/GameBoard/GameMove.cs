namespace TicTacToe.Shared.GameBoard;

/// <summary>
/// One cell of the board and the player who holds it.
/// </summary>
public class GameMove
{
    public int Col { get; set; }
    public int Row { get; set; }
    public PlayerTypes Player { get; set; } = PlayerTypes.None;
}
