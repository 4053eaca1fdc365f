namespace TicTacToe.Shared.GameBoard;

public class Board
{
    // Cell indices of every row, column and diagonal; Moves holds the cells row by row.
    private static readonly int[][] Lines =
    [
        [0, 1, 2], [3, 4, 5], [6, 7, 8],
        [0, 3, 6], [1, 4, 7], [2, 5, 8],
        [0, 4, 8], [2, 4, 6]
    ];

    public List<GameMove> Moves { get; set; } =
        Enumerable.Range(0, 9).Select(i => new GameMove { Col = i % 3, Row = i / 3 }).ToList();

    /// <summary>
    /// Returns the player who holds a whole row, column or diagonal, else None.
    /// </summary>
    public PlayerTypes CheckIfWon()
    {
        foreach (var line in Lines)
        {
            var player = Moves[line[0]].Player;
            if (player != PlayerTypes.None && line.All(i => Moves[i].Player == player))
                return player;
        }
        return PlayerTypes.None;
    }
}
