// Stands in for the XING REST API, which these machines can't reach: the OAuth 1 sign-in steps and the
// /v1/users calls that the library makes, answered from members.json. Tokens and verifiers are random and
// kept in memory; signatures are not checked. The start setting "member" (e.g. --member 1002_jonas) names
// the member that the authorize page signs in as; unset, the first member of the data.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;

var app = WebApplication.CreateBuilder(args).Build();
var members = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "members.json")))!;
var signedIn = members.Find(m => m["id"] == app.Configuration["member"]) ?? members[0];
var requestTokens = new ConcurrentDictionary<string, RequestToken>();
var accessTokens = new ConcurrentDictionary<string, Dictionary<string, string>>();
const string FormType = "application/x-www-form-urlencoded";

string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

// The values of the OAuth Authorization header.
Dictionary<string, string> HeaderValues(HttpRequest request) =>
    Regex.Matches(request.Headers.Authorization.ToString(), "(\\w+)=\"([^\"]*)\"")
        .ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));

// The header's values and, over them, the form fields of a POST.
async Task<Dictionary<string, string>> PostValues(HttpRequest request)
{
    var values = HeaderValues(request);
    if (request.HasFormContentType)
        foreach (var field in await request.ReadFormAsync()) values[field.Key] = field.Value.ToString();
    return values;
}

Dictionary<string, string>? Caller(HttpRequest request) =>
    accessTokens.GetValueOrDefault(HeaderValues(request).GetValueOrDefault("oauth_token", ""));

Dictionary<string, string> Profile(Dictionary<string, string> member) =>
    member.Where(field => field.Key != "password").ToDictionary();

app.MapPost("/v1/request_token", async (HttpRequest request) =>
{
    var token = NewToken();
    requestTokens[token] = new RequestToken((await PostValues(request)).GetValueOrDefault("oauth_callback", ""));
    return Results.Text($"oauth_token={token}&oauth_token_secret={NewToken()}&oauth_callback_confirmed=true", FormType);
});

// The sign-in page: approves the request token for the signed-in member and returns to the callback.
app.MapGet("/v1/authorize", (string? oauth_token) =>
{
    if (oauth_token == null || !requestTokens.TryGetValue(oauth_token, out var pending)) return Results.Unauthorized();
    pending.Member = signedIn;
    pending.Verifier = NewToken();
    var separator = pending.Callback.Contains('?') ? "&" : "?";
    return Results.Redirect($"{pending.Callback}{separator}oauth_token={oauth_token}&oauth_verifier={pending.Verifier}");
});

// An approved request token with its verifier, or a member's name and password (x_auth), for an access token.
app.MapPost("/v1/access_token", async (HttpRequest request) =>
{
    var values = await PostValues(request);
    var token = values.GetValueOrDefault("oauth_token", "");
    var member = values.TryGetValue("x_auth_username", out var name)
        ? members.Find(m => m["active_email"] == name && m["password"] == values.GetValueOrDefault("x_auth_password"))
        : requestTokens.TryGetValue(token, out var pending) && pending.Member != null
            && pending.Verifier == values.GetValueOrDefault("oauth_verifier") && requestTokens.TryRemove(token, out _)
            ? pending.Member : null;
    if (member == null) return Results.Unauthorized();
    var accessToken = NewToken();
    accessTokens[accessToken] = member;
    return Results.Text($"oauth_token={accessToken}&oauth_token_secret={NewToken()}&user_id={Uri.EscapeDataString(member["id"])}", FormType);
});

var users = app.MapGroup("/v1/users").AddEndpointFilter(async (context, next) =>
    Caller(context.HttpContext.Request) == null ? Results.Unauthorized() : await next(context));

users.MapGet("/me", (HttpRequest request) => Results.Json(new { users = new[] { Profile(Caller(request)!) } }));

users.MapGet("/me/id_card", (HttpRequest request) => Results.Json(new { id_card = Caller(request)!
    .Where(field => field.Key is "id" or "display_name" or "permalink").ToDictionary() }));

users.MapGet("/find_by_emails", (string emails) =>
{
    var found = emails.Split(',', StringSplitOptions.RemoveEmptyEntries)
        .Select(email => members.Find(m => m["active_email"] == email)).OfType<Dictionary<string, string>>().ToList();
    var first = found.FirstOrDefault();
    return Results.Json(new { total = found.Count, items = first == null ? null : new { email = first["active_email"], user = new { id = first["id"] } } });
});

users.MapGet("/{ids}", (string ids) =>
{
    var found = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => members.Find(m => m["id"] == id)).ToList();
    return found.Contains(null) ? Results.NotFound() : Results.Json(new { users = found.Select(m => Profile(m!)) });
});

app.Run();

class RequestToken(string callback)
{
    public string Callback { get; } = callback;
    public string? Verifier { get; set; }
    public Dictionary<string, string>? Member { get; set; }
}
