/*
 * Plays whole local two-player games through OfflineService. The tests check that turns alternate
 * and that moves on occupied cells or after a win change nothing. They also cover the win and draw
 * messages, that a reset clears the board, and that leaving sets LobbyClosed. Every service call
 * gets an error callback that fails the test if the service reports an error.
 */
using TicTacToe.Shared;
using TicTacToeFrontEnd.Models;

namespace TicTacToe.Tests;

public class OfflineServiceTests
{
    /// <summary>
    /// Passed as the error callback to each service call, so any error the service reports fails
    /// the test with its message.
    /// </summary>
    private static readonly Action<string> NoError = err => Assert.Fail(err);

    private static OfflineService Started()
    {
        var service = new OfflineService();
        service.StartGame(NoError);
        return service;
    }

    /// <summary>
    /// Finds the cell by its coordinates rather than its list index; Single throws if no cell or
    /// more than one cell matches.
    /// </summary>
    private static PlayerTypes At(OfflineService service, int col, int row) =>
        service.GameInfo.Board.Moves.Single(m => m.Col == col && m.Row == row).Player;

    [Fact]
    public void TwoPlayers_AlternateAndWin()
    {
        var service = new OfflineService();
        var changed = new List<string?>();
        // Records every raised property name so the test can check that starting the game
        // announced GameStarted.
        service.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        service.StartGame(NoError);
        Assert.True(service.GameStarted);
        Assert.Contains(nameof(IGameService.GameStarted), changed);
        Assert.Equal("Player1's turn", service.CurrentTurnInfo);

        service.MakeMove(0, 0, NoError);
        Assert.Equal(PlayerTypes.Player1, At(service, 0, 0));
        Assert.Equal("Player2's turn", service.CurrentTurnInfo);

        service.MakeMove(0, 0, NoError); // occupied: nothing changes
        Assert.Equal(PlayerTypes.Player1, At(service, 0, 0));
        Assert.Equal(PlayerTypes.Player2, service.GameInfo.Turn);

        // The moves alternate from here: Player2 takes (0,1), Player1 takes (1,0), Player2 takes
        // (1,1), and Player1 takes (2,0), which completes row 0.
        service.MakeMove(0, 1, NoError);
        Assert.Equal(PlayerTypes.Player2, At(service, 0, 1));
        service.MakeMove(1, 0, NoError);
        service.MakeMove(1, 1, NoError);
        service.MakeMove(2, 0, NoError);
        Assert.Equal(PlayerTypes.Player1, service.GameInfo.Winner);
        Assert.Equal("Player1 won the game!", service.CurrentTurnInfo);

        // Cell (2,2) is empty, so it is only the finished game that keeps this move from landing.
        service.MakeMove(2, 2, NoError); // after the win: nothing changes
        Assert.Equal(PlayerTypes.None, At(service, 2, 2));

        service.ResetGame(NoError);
        Assert.All(service.GameInfo.Board.Moves, m => Assert.Equal(PlayerTypes.None, m.Player));
        Assert.Equal(PlayerTypes.None, service.GameInfo.Winner);
        Assert.Equal("Player1's turn", service.CurrentTurnInfo);
    }

    [Fact]
    public void FullBoardWithoutLine_IsADraw()
    {
        // The nine moves alternate starting with Player1 (X), so Player1 makes the ninth and last
        // move at (2,2).
        var service = Started();
        // X O X / X O O / O X X
        foreach (var (col, row) in new[] { (0, 0), (1, 0), (2, 0), (1, 1), (0, 1), (2, 1), (1, 2), (0, 2), (2, 2) })
            service.MakeMove(col, row, NoError);

        // The ninth move fills the board without completing any line, so Winner stays None and the
        // text reads as a draw instead of naming whose turn it is.
        Assert.Equal(PlayerTypes.None, service.GameInfo.Winner);
        Assert.Equal("It's a draw!", service.CurrentTurnInfo);
    }

    [Fact]
    public void LeaveGame_ClosesTheLobby()
    {
        var service = Started();
        service.LeaveGame(NoError);
        Assert.True(service.LobbyClosed);
    }
}
