namespace TicTacToe.Shared;

/// <summary>
/// Who owns a cell, whose turn it is and who won; sent over the hubs as an int.
/// </summary>
public enum PlayerTypes
{
    None = 0,
    Player1 = 1,
    Player2 = 2
}
