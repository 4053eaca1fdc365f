namespace TicTacToeFrontEnd.Models;

/// <summary>
/// The game server's address, read from the environment variable GAME_SERVER_URL; both hub
/// addresses are built from it.
/// </summary>
static class ServerSettings
{
    public static string Url => Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-server.example";
}
