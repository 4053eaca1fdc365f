/*
 * Tests Board.CheckIfWon against fixed layouts of cells, and checks that a GameInfo keeps its
 * lobby ID, turn, winner and each cell's owner through a System.Text.Json serialize and
 * deserialize round trip.
 */
using System.Text.Json;
using TicTacToe.Shared;
using TicTacToe.Shared.GameBoard;

namespace TicTacToe.Tests;

public class BoardTests
{
    // Cells are indices into Moves, row by row.
    [Theory]
    [InlineData(PlayerTypes.Player1, new[] { 0, 1, 2 }, new[] { 3, 4 })]         // top row
    [InlineData(PlayerTypes.Player2, new[] { 0, 2, 3 }, new[] { 1, 4, 7 })]      // middle column
    [InlineData(PlayerTypes.Player1, new[] { 2, 4, 6 }, new[] { 0, 1 })]         // anti-diagonal
    [InlineData(PlayerTypes.None, new[] { 0, 1, 5, 6, 8 }, new[] { 2, 3, 4, 7 })] // full board, no line
    [InlineData(PlayerTypes.None, new int[0], new int[0])]                        // empty board
    public void CheckIfWon_FindsTheLineHolder(PlayerTypes expected, int[] player1Cells, int[] player2Cells)
    {
        var board = new Board();
        // Player2 cells are set after Player1 cells, so an index listed in both would end up as
        // Player2; none of the data rows overlap.
        foreach (var i in player1Cells) board.Moves[i].Player = PlayerTypes.Player1;
        foreach (var i in player2Cells) board.Moves[i].Player = PlayerTypes.Player2;

        Assert.Equal(expected, board.CheckIfWon());
    }

    [Fact]
    public void GameInfo_SurvivesJsonRoundTrip()
    {
        // The winner does not match the board here, because only the serializer is under test and
        // the values need not make a legal game.
        var game = new GameInfo { Turn = PlayerTypes.Player2, Winner = PlayerTypes.Player1 };
        game.Board.Moves[4].Player = PlayerTypes.Player1;
        game.Board.Moves[8].Player = PlayerTypes.Player2;

        var copy = JsonSerializer.Deserialize<GameInfo>(JsonSerializer.Serialize(game))!;

        // A new GameInfo draws a fresh Guid, so this passes only if deserializing overwrote that
        // new ID with the serialized one.
        Assert.Equal(game.LobbyID, copy.LobbyID);
        Assert.Equal(PlayerTypes.Player2, copy.Turn);
        Assert.Equal(PlayerTypes.Player1, copy.Winner);
        // The moves are compared as (Col, Row, Player) tuples because GameMove is a class without
        // its own Equals, so comparing the lists directly would compare references.
        Assert.Equal(game.Board.Moves.Select(m => (m.Col, m.Row, m.Player)), copy.Board.Moves.Select(m => (m.Col, m.Row, m.Player)));
    }
}
