// Stands in for the ValtaRa web service (MyCompanion/Helper/Constantes.cs): the routes the app calls, answered from Store's state.
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

var builder = WebApplication.CreateBuilder(args);
var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
if (urls.Split(';').Any(u => !Uri.TryCreate(u, UriKind.Absolute, out var uri) || uri.Host != "127.0.0.1"))
    throw new ArgumentException($"The server listens on 127.0.0.1 only, not on {urls}.");
builder.WebHost.UseUrls(urls);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    // Keeps '&' of SAS URLs as it is: the app only strips the quotes of JSON strings.
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
});
var app = builder.Build();

var outbox = builder.Configuration["VALTARA_OUTBOX"] ?? Path.Combine(AppContext.BaseDirectory, "outbox.txt");
var blobEndpoint = builder.Configuration["VALTARA_BLOB_ENDPOINT"] ?? "http://127.0.0.1:10000/devstoreaccount1";
var data = builder.Configuration["VALTARA_DATA"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"), data, outbox, app.Logger);
var db = store.Lock;
app.Logger.LogInformation("Data: {Data}; outbox: {Outbox}; blob endpoint: {Blob}", data, outbox, blobEndpoint);

string Q(HttpRequest req, string key) => req.Query[key].ToString();
int QInt(HttpRequest req, string key) => int.TryParse(Q(req, key), out var n) ? n : -1;
async Task<IFormCollection> Form(HttpRequest req) => req.HasFormContentType ? await req.ReadFormAsync() : FormCollection.Empty;
string Site(HttpRequest req) => $"{req.Scheme}://{req.Host}";
IResult Message(string text, int status = 400) => Results.Text(text, statusCode: status);
IResult Denied() => Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 401);

Account Caller(HttpRequest req)
{
    var header = req.Headers.Authorization.ToString();
    if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
    return store.Tokens.TryGetValue(header[7..].Trim(), out var t) && t.Expires > DateTimeOffset.Now ? t.Account : null;
}

// Accounts and tokens

app.MapPost("/token", async (HttpRequest req) =>
{
    var form = await Form(req);
    if (form["grant_type"] != "password") return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
    lock (db)
    {
        var account = store.FindAccount(form["username"]);
        if (account == null || account.Password != form["password"])
            return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        var issued = DateTimeOffset.Now;
        store.Tokens[token] = (account, issued.AddDays(14));
        store.Save();
        // .issued and .expires are written as the JSON serializer writes a DateTimeOffset, in ISO
        // 8601 form. The OWIN OAuth server of ASP.NET Web API writes these two entries as RFC 1123
        // strings instead.
        return Results.Json(new Dictionary<string, object>
        {
            ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = (int)TimeSpan.FromDays(14).TotalSeconds,
            ["userName"] = account.Email, [".issued"] = issued, [".expires"] = issued.AddDays(14),
        });
    }
});

app.MapPost("/api/Account/Register", async (HttpRequest req) =>
{
    var form = await Form(req);
    string email = form["Email"], password = form["PassWord"];
    if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password)) return Message("Email and PassWord are required.");
    lock (db)
    {
        if (store.FindAccount(email) != null) return Message($"Email '{email}' is already taken.");
        store.Accounts.Add(new Account { Email = email.Trim(), FirstName = form["FirstName"], LastName = form["LastName"], Country = form["Country"], Password = password });
        store.Save();
        return Results.Ok();
    }
});

app.MapGet("/api/Account/UserInfo", (HttpRequest req) =>
{
    lock (db)
    {
        var a = Caller(req);
        return a == null ? Denied() : Results.Json(new { a.FirstName, a.LastName, a.Email, a.Country });
    }
});

app.MapPost("/api/Account/UpdateUserInfo", async (HttpRequest req) =>
{
    var form = await Form(req);
    string email = form["Email"], password = form["PassWord"];
    lock (db)
    {
        var a = Caller(req);
        if (a == null) return Denied();
        if (string.IsNullOrWhiteSpace(email)) return Message("Email is required.");
        var owner = store.FindAccount(email);
        if (owner != null && owner != a) return Message($"Email '{email}' is already taken.");
        store.MoveUser(a.Email, email.Trim());
        (a.Email, a.FirstName, a.LastName, a.Country) = (email.Trim(), form["FirstName"], form["LastName"], form["Country"]);
        if (!string.IsNullOrEmpty(password)) a.Password = password;
        store.Save();
        return Results.Json("");
    }
});

app.MapPost("/api/Account/DeleteAccount", (HttpRequest req) =>
{
    lock (db)
    {
        var a = Caller(req);
        if (a == null) return Denied();
        store.Accounts.Remove(a);
        foreach (var t in store.Tokens.Where(t => t.Value.Account == a).ToList()) store.Tokens.Remove(t.Key);
        store.MoveUser(a.Email, null);
        store.Save();
        return Results.Json(true);
    }
});

// The reset mail carries a new temporary password, which the user can change under MY ACCOUNT.
app.MapPost("/api/Account/ForgotPassword", async (HttpRequest req) =>
{
    var form = await Form(req);
    lock (db)
    {
        var a = store.FindAccount(form["email"]);
        if (a == null) return Results.Json(false);
        a.Password = RandomNumberGenerator.GetString("abcdefghjkmnpqrstuvwxyz23456789", 10);
        store.Save();
        store.Mail(a.Email, "Your ValtaRa password",
            $"Hello {a.FirstName} {a.LastName},\n\nA new password was asked for your ValtaRa account.\nYour temporary password is: {a.Password}\nSign in with it and choose a new one under MY ACCOUNT.");
        return Results.Json(true);
    }
});

// Catalogue

app.MapGet("/api/News", (HttpRequest req) =>
{
    var general = bool.TryParse(Q(req, "isGeneral"), out var g) && g;
    var congress = QInt(req, "idCongress");
    return Results.Json(store.Catalogue.News
        .Where(n => general ? n.CongressId == null : n.CongressId == congress)
        .Select(n => new
        {
            n.Id, n.Title, n.Detail, Date = store.Day(n.Day), n.Type, Status = true, n.Range,
            IsGeneral = n.CongressId == null, Congress_Id = n.CongressId?.ToString(),
        }));
});

app.MapGet("/api/Congress/GetCongressByType", (HttpRequest req) =>
{
    var kind = QInt(req, "congress");
    return Results.Json(store.Catalogue.Congresses.Where(c => store.Kind(c) == kind).OrderBy(c => c.StartDay).Select(store.CongressJson));
});

app.MapGet("/api/WorkShop", (HttpRequest req) =>
{
    var congress = store.Catalogue.Congresses.FirstOrDefault(c => c.Id == QInt(req, "idCongress"));
    if (congress == null) return Results.Json(Array.Empty<object>());
    lock (db)
        return Results.Json(store.Catalogue.Workshops.Where(w => w.CongressId == congress.Id).Select(w => new
        {
            w.Id, w.Name, WorkShops = w.Sessions.Count, SouldOut = w.Sessions.All(s => store.Remaining(s) == 0),
            DateWorkshop = store.Day(w.Day), Congress = store.CongressJson(congress), CongressId = congress.Id,
        }).ToList());
});

app.MapGet("/api/WorkShopDetail/{workshopId:int}", (int workshopId) =>
{
    var workshop = store.Catalogue.Workshops.FirstOrDefault(w => w.Id == workshopId);
    if (workshop == null) return Results.Json(Array.Empty<object>());
    lock (db)
        return Results.Json(workshop.Sessions.Select(s => new
        {
            s.Id, s.Title, IdWorkShop = workshop.Id, TypeOfEvent = s.Type, s.FirstExponent, s.SecondExponent,
            StartTime = store.Day(workshop.Day) + TimeSpan.Parse(s.Start), EndTime = store.Day(workshop.Day) + TimeSpan.Parse(s.End),
            Remaining = store.Remaining(s), SouldOut = store.Remaining(s) == 0,
        }).ToList());
});

// Joins to workshop sessions

app.MapGet("/api/UserWorkShop", (HttpRequest req) =>
{
    lock (db)
        return Results.Json(store.Joins.Where(j => Store.Same(j.User, Q(req, "id"))).Select(j => new
        {
            j.Id, IdUser = j.User, IdWorkShop = store.WorkshopOf(j.SessionId).Id, IdDetailWorkShop = j.SessionId, reminder = j.Reminder, UserName = j.User,
        }).ToList());
});

app.MapPost("/api/UserWorkShop", async (HttpRequest req) =>
{
    var form = await Form(req);
    string user = form["user"];
    int.TryParse(form["idDetail"], out var sessionId);
    int.TryParse(form["reminder"], out var reminder);
    lock (db)
    {
        if (store.FindAccount(user) == null) return Message($"Unknown user '{user}'.");
        var session = store.WorkshopOf(sessionId)?.Sessions.First(s => s.Id == sessionId);
        if (session == null) return Message($"Unknown session {form["idDetail"]}.", 404);
        if (store.Joins.Any(j => j.SessionId == sessionId && Store.Same(j.User, user))) return Message("Already joined.", 409);
        if (store.Remaining(session) == 0) return Message("The session is full.", 409);
        var join = new Join { Id = store.NewId(), User = user.Trim(), SessionId = sessionId, Reminder = reminder };
        store.Joins.Add(join);
        store.Save();
        return Results.Text(join.Id.ToString());
    }
});

app.MapPost("/api/UserWorkShop/{id:int}", (int id) =>
{
    lock (db)
    {
        if (store.Joins.RemoveAll(j => j.Id == id) == 0) return Message($"No join {id}.", 404);
        store.Save();
        return Results.Json(true);
    }
});

// Documents, maps, transports, city guide

app.MapGet("/api/Documents/CongressDocuments", (HttpRequest req) =>
    Results.Json(store.Catalogue.Documents.Where(d => d.CongressId == QInt(req, "id")).Select(d => new { d.Id, d.Title })));

app.MapPost("/api/Documents", (HttpRequest req) =>
{
    var ids = Q(req, "documents").Split(',').Select(s => int.TryParse(s, out var n) ? n : -1).ToList();
    var documents = store.Catalogue.Documents.Where(d => ids.Contains(d.Id)).ToList();
    string email = Q(req, "email"), name = Q(req, "fullname"), congress = Q(req, "congressId");
    if (string.IsNullOrWhiteSpace(email) || documents.Count == 0) return Message("An email and known document ids are required.");
    lock (db)
        store.Mail(email, "Your ValtaRa documents",
            $"Hello {name},\n\nHere are the documents you asked for" + (string.IsNullOrEmpty(congress) ? ":\n" : $" (congress id {congress}):\n")
            + string.Join("\n", documents.Select(d => $"- {d.Title}: {Site(req)}/pdf/{d.File}")));
    return Results.Json(true);
});

app.MapGet("/api/Maps/{congressId:int}", (HttpRequest req, int congressId) =>
    Results.Json(store.Catalogue.Maps.Where(m => m.CongressId == congressId).Select(m => new { m.Id, Url = $"{Site(req)}/pdf/{m.File}", Congress_Id = m.CongressId })));

app.MapGet("/Api/CityGuide/Transports", (HttpRequest req) =>
    Results.Json(store.Catalogue.Transports.Where(t => t.CongressId == QInt(req, "_idCongress")).Select(t => new { t.Id, Url = $"{Site(req)}/pdf/{t.File}", Congress_Id = t.CongressId })));

app.MapGet("/Api/CityGuide/Get", (HttpRequest req) =>
    Results.Json(store.Catalogue.Places.Where(p => p.CongressId == QInt(req, "congressId")).Select(p => new { p.Id, p.Name, p.Address, p.Phone, p.URL, p.Latitude, p.Longitude })));

app.MapGet("/Api/CityGuide/CongressLocation", (HttpRequest req) =>
    Results.Json(store.Catalogue.Congresses.Where(c => c.Id == QInt(req, "idCongress")).Select(store.CongressJson)));

app.MapGet("/pdf/{file}", (string file) =>
{
    var pdf = store.Catalogue.Pdfs.FirstOrDefault(p => Store.Same(p.File, file));
    return pdf == null ? Results.NotFound() : Results.Bytes(Store.Pdf(pdf.Title), "application/pdf");
});

// Notes and photo records

app.MapPost("/Api/Notes", async (HttpRequest req) =>
{
    var form = await Form(req);
    string user = form["ApplicationUser_Id"], congress = form["Congress_Id"];
    if (string.IsNullOrWhiteSpace(user) || string.IsNullOrWhiteSpace(congress)) return Message("ApplicationUser_Id and Congress_Id are required.");
    lock (db)
    {
        var note = store.Notes.FirstOrDefault(n => Store.Same(n.User, user) && n.CongressId == congress.Trim());
        if (note == null) store.Notes.Add(note = new Note { User = user.Trim(), CongressId = congress.Trim() });
        note.Comment = form["Comment"].ToString();
        store.Save();
        return Results.Json(true);
    }
});

app.MapGet("/api/Notes", (HttpRequest req) =>
{
    lock (db)
    {
        var note = store.Notes.FirstOrDefault(n => Store.Same(n.User, Q(req, "applicationUser_Id")) && n.CongressId == Q(req, "congress_id"));
        return note == null ? Results.Text("null", "application/json") : Results.Json(note.Comment);
    }
});

app.MapPost("/api/ImagesAsset", (PhotoRecord record) =>
{
    if (string.IsNullOrWhiteSpace(record?.Blob_Url) || string.IsNullOrWhiteSpace(record.ApplicationUser_Id)) return Message("ApplicationUser_Id and Blob_Url are required.");
    lock (db)
    {
        var photo = new Photo { Id = store.NewId(), User = record.ApplicationUser_Id, CongressId = record.Congress_Id, BlobUrl = record.Blob_Url, Created = DateTime.Now };
        store.Photos.Add(photo);
        store.Save();
        return Results.Json(PhotoJson(photo));
    }
});

app.MapGet("/api/ImagesAsset", (HttpRequest req) =>
{
    lock (db)
        return Results.Json(store.Photos.Where(p => Store.Same(p.User, Q(req, "applicationUser_Id")) && p.CongressId == Q(req, "congress_id")).Select(PhotoJson).ToList());
});

app.MapGet("/api/ImagesAsset/EraseImage", (HttpRequest req) =>
{
    lock (db)
    {
        var erased = store.Photos.RemoveAll(p => p.BlobUrl == Q(req, "url")) > 0;
        store.Save();
        return Results.Json(erased);
    }
});

// A container SAS of Azurite's development account, where the app keeps the photos themselves.
app.MapGet("/Api/BlobAccess", async (HttpRequest req) =>
{
    lock (db)
        if (Caller(req) == null) return Denied();
    var account = CloudStorageAccount.Parse("DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;" +
        "AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;" +
        $"BlobEndpoint={blobEndpoint};");
    var container = account.CreateCloudBlobClient().GetContainerReference("photos");
    await container.CreateIfNotExistsAsync();
    var sas = container.GetSharedAccessSignature(new SharedAccessBlobPolicy
    {
        Permissions = SharedAccessBlobPermissions.Read | SharedAccessBlobPermissions.Write | SharedAccessBlobPermissions.Delete | SharedAccessBlobPermissions.List,
        SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(4),
    });
    return Results.Json(container.Uri + sas);
});

app.Run();

object PhotoJson(Photo p) => new { p.Id, ApplicationUser_Id = p.User, Congress_Id = p.CongressId, Blob_Url = p.BlobUrl, DateCreated = p.Created, Uploaded = true };

record PhotoRecord(string ApplicationUser_Id, string Congress_Id, string Blob_Url);
