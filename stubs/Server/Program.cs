// Stand-in for the app's backend JSON web service, on ASP.NET Core's own web server (Kestrel).
// The app's JsonClient POSTs a request DTO as JSON to /{Controller}/{Action} (service "Controller.Action",
// e.g. POST /User/ValidatePhoneNo); the answer is the app's own DTO serialized with Newtonsoft.Json, so JSON
// shapes and enum numbers are the app's. State is in memory, seeded at start from seed.json (nothing is
// written back). Service names the jobs don't reach answer 404.
// Run: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using TalvoMex.Server;

var app = WebApplication.CreateBuilder(args).Build();
var backend = new Backend(Path.Combine(AppContext.BaseDirectory, "seed.json"));

app.MapPost("/{controller}/{action}", async (HttpContext context, string controller, string action) =>
{
    var service = backend.Find(controller + "." + action);
    if (service == null)
        return Results.NotFound();
    string body;
    using (var reader = new StreamReader(context.Request.Body))
        body = await reader.ReadToEndAsync();
    try
    {
        return Results.Content(backend.Call(service, body), "application/json; charset=utf-8");
    }
    catch (JsonException ex)
    {
        return Results.BadRequest(ex.Message);
    }
});

app.Run();
