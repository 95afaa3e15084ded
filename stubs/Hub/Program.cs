// Stand-in for the central hub that IQ-Logger syncs with, for trying the sync on this machine:
// GET tools/v1/iqlogger/getProjects returns the projects in projects.json beside it, POST
// tools/v1/iqlogger keeps the readings it receives in received.json beside it, and a request
// whose Basic authorization does not match Hub:User and Hub:Password in appsettings.json gets 401.
// Start it on loopback: dotnet run --project stubs/Hub -- --urls http://127.0.0.1:5080
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var folder = app.Environment.ContentRootPath;
var projectsPath = Path.Combine(folder, "projects.json");
var receivedPath = Path.Combine(folder, "received.json");
var credentials = $"{app.Configuration["Hub:User"]}:{app.Configuration["Hub:Password"]}";
var expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
var receivedLock = new object();

app.Use(async (context, next) =>
{
    if (context.Request.Headers.Authorization != expectedAuthorization)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
});

app.MapGet("/tools/v1/iqlogger/getProjects", () => Results.Content(File.ReadAllText(projectsPath), "application/json"));

app.MapPost("/tools/v1/iqlogger", async (HttpRequest request) =>
{
    using var reader = new StreamReader(request.Body);
    if (JsonNode.Parse(await reader.ReadToEndAsync()) is not JsonArray records)
    {
        return Results.BadRequest();
    }

    lock (receivedLock)
    {
        var received = File.Exists(receivedPath) ? JsonNode.Parse(File.ReadAllText(receivedPath))!.AsArray() : new JsonArray();
        foreach (var record in records)
        {
            received.Add(record?.DeepClone());
        }
        File.WriteAllText(receivedPath, received.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }
    return Results.Ok();
});

app.Run();
