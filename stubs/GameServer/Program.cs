// A plain stand-in for the game server: it maps the two SignalR hubs that the front end calls.
// Start it with: dotnet run --project stubs/GameServer --urls http://127.0.0.1:5000
using GameServer;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();

var app = builder.Build();
app.MapHub<LobbyHub>("/lobbyhub");
app.MapHub<AIHub>("/aihub");
app.Run();
