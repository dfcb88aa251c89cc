// Stands in for the ValtaRa web service's database and mail: the seed catalogue, the accounts, tokens, joins, notes and photo records kept in memory and in a data file, and the outbox.
using System.Text;
using System.Text.Json;

record Seed(List<SeedCongress> Congresses, List<SeedNews> News, List<SeedWorkshop> Workshops, List<SeedDocument> Documents,
    List<SeedFile> Maps, List<SeedFile> Transports, List<SeedPlace> Places, List<SeedPdf> Pdfs);
record SeedCongress(int Id, string Name, int StartDay, int EndDay, decimal Latitud, decimal Longitud);
record SeedNews(int Id, int? CongressId, string Title, string Detail, int Day, int Type, int Range);
record SeedWorkshop(int Id, int CongressId, string Name, int Day, List<SeedSession> Sessions);
record SeedSession(int Id, string Title, int Type, string FirstExponent, string SecondExponent, string Start, string End, int Places, int Booked);
record SeedDocument(int Id, int CongressId, string Title, string File);
record SeedFile(int Id, int CongressId, string File);
record SeedPlace(int Id, int CongressId, string Name, string Address, string Phone, string URL, double Latitude, double Longitude);
record SeedPdf(string File, string Title);

class Account { public string Email, FirstName, LastName, Country, Password; }
class Join { public int Id, SessionId, Reminder; public string User; }
class Note { public string User, CongressId, Comment; }
class Photo { public int Id; public string User, CongressId, BlobUrl; public DateTime Created; }
// The data file: what Store holds besides the catalogue; a token names its account by its place in Accounts.
record Saved(List<Account> Accounts, List<SavedToken> Tokens, List<Join> Joins, List<Note> Notes, List<Photo> Photos, int LastId);
record SavedToken(string Token, int Account, DateTimeOffset Expires);

class Store
{
    public readonly object Lock = new();
    public readonly Seed Catalogue;
    public readonly List<Account> Accounts = new();
    public readonly Dictionary<string, (Account Account, DateTimeOffset Expires)> Tokens = new();
    public readonly List<Join> Joins = new();
    public readonly List<Note> Notes = new();
    public readonly List<Photo> Photos = new();
    readonly DateTime origin = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
    readonly string outbox, data;
    static readonly JsonSerializerOptions DataOptions = new() { IncludeFields = true };
    readonly ILogger log;
    int lastId;

    public Store(string seedPath, string dataPath, string outboxPath, ILogger log)
    {
        Catalogue = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        data = dataPath;
        outbox = outboxPath;
        this.log = log;
        if (!File.Exists(data)) return;
        var saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(data), DataOptions);
        Accounts.AddRange(saved.Accounts);
        foreach (var t in saved.Tokens) Tokens[t.Token] = (Accounts[t.Account], t.Expires);
        Joins.AddRange(saved.Joins);
        Notes.AddRange(saved.Notes);
        Photos.AddRange(saved.Photos);
        lastId = saved.LastId;
    }

    // Called under Lock after each change; the file is replaced whole, so a stop half-way leaves the last one.
    public void Save()
    {
        var tokens = Tokens.Select(t => new SavedToken(t.Key, Accounts.IndexOf(t.Value.Account), t.Value.Expires)).ToList();
        File.WriteAllText(data + ".tmp", JsonSerializer.Serialize(new Saved(Accounts, tokens, Joins, Notes, Photos, lastId), DataOptions));
        File.Move(data + ".tmp", data, true);
    }

    public int NewId() => ++lastId;

    public static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    public Account FindAccount(string email) => Accounts.FirstOrDefault(a => Same(a.Email, email));

    // Seed days count from the day the server started; the kind of a congress compares those dates with today.
    public DateTime Day(int offset) => origin.AddDays(offset);

    public int Kind(SeedCongress c)
    {
        var today = DateTime.Today;
        return Day(c.StartDay) > today ? 1 : Day(c.EndDay) < today ? 3 : 2;
    }

    public object CongressJson(SeedCongress c) => new
    {
        c.Id, c.Name, Image = "", c.Latitud, c.Longitud, StartDate = Day(c.StartDay), EndDate = Day(c.EndDay), Status = Kind(c)
    };

    public SeedWorkshop WorkshopOf(int sessionId) => Catalogue.Workshops.FirstOrDefault(w => w.Sessions.Any(s => s.Id == sessionId));

    public int Remaining(SeedSession s) => Math.Max(0, s.Places - s.Booked - Joins.Count(j => j.SessionId == s.Id));

    // The app keys joins, notes and photos by the account's email: they follow a new email, and go with the account (newEmail null).
    public void MoveUser(string oldEmail, string newEmail)
    {
        if (newEmail == null)
        {
            Joins.RemoveAll(j => Same(j.User, oldEmail));
            Notes.RemoveAll(n => Same(n.User, oldEmail));
            Photos.RemoveAll(p => Same(p.User, oldEmail));
            return;
        }
        foreach (var j in Joins.Where(j => Same(j.User, oldEmail))) j.User = newEmail;
        foreach (var n in Notes.Where(n => Same(n.User, oldEmail))) n.User = newEmail;
        foreach (var p in Photos.Where(p => Same(p.User, oldEmail))) p.User = newEmail;
    }

    public void Mail(string to, string subject, string body)
    {
        var mail = $"To: {to}\nSubject: {subject}\nDate: {DateTimeOffset.Now:R}\n\n{body}\n----\n";
        File.AppendAllText(outbox, mail);
        log.LogInformation("Mail written to {Outbox}:\n{Mail}", outbox, mail);
    }

    // A one-page PDF showing its title; the xref offsets are byte offsets, so the text is kept to Latin-1.
    public static byte[] Pdf(string title)
    {
        var text = title.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var content = $"BT /F1 20 Tf 72 720 Td ({text}) Tj ET";
        string[] objects =
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}
