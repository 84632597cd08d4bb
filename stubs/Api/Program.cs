// Stand-in for the practice web service that MelbeVel calls. It serves the client's routes from
// data.json, keeps what the client saves in memory, and answers from both. Sign-in checks the users
// of data.json; the confirmation-code check always refuses. Start it with
// --urls http://127.0.0.1:5055 (the port App.config names).
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), options);
var sessions = new Dictionary<string, UserRow>();
var searches = new Dictionary<string, JsonObject>();
var choices = new List<Saved>();
var documents = new List<Saved>();
var gate = new SemaphoreSlim(1);

var app = WebApplication.CreateBuilder(args).Build();

// One request at a time, since the handlers share the lists above.
app.Use(async (context, next) =>
{
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

// The api routes need the Basic credentials of data.json; the two browser pages take a session id.
app.Use(async (context, next) =>
{
    string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(data.ApiUser + ":" + data.ApiPassword));
    if (context.Request.Path.StartsWithSegments("/api") && context.Request.Headers.Authorization != expected)
    {
        context.Response.StatusCode = 401;
        return;
    }
    await next();
});

// Every answer is written whole, with its Content-Length.
IResult Json(object value) => Results.Bytes(JsonSerializer.SerializeToUtf8Bytes(value), "application/json; charset=utf-8");
IResult Html(string title, params string[] lines) => Results.Bytes(Encoding.UTF8.GetBytes(
    "<html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>" + WebUtility.HtmlEncode(title) + "</h1>"
    + string.Concat(lines.Select(line => "<p>" + WebUtility.HtmlEncode(line) + "</p>")) + "</body></html>"), "text/html; charset=utf-8");
async Task<JsonObject> Body(HttpRequest request) => (await JsonNode.ParseAsync(request.Body)).AsObject();
string Text(JsonObject node, string name) => node[name]?.ToString() ?? "";
bool StartsWith(string value, string prefix) => value.StartsWith(prefix.Replace("%", "").Trim(), StringComparison.OrdinalIgnoreCase);
string Digits(string value) => new string(value.Where(char.IsDigit).ToArray());
Measure MeasureOf(Gap gap) => data.Measures.First(m => m.MeasureId == gap.MeasureId);
Gap GapOf(string revGapId) => data.Gaps.FirstOrDefault(g => g.RevGapId.ToString() == revGapId);

// A user's points this month: the measure points of each choice and gap document the user saved.
int PointsOf(string userName) => choices.Concat(documents)
    .Where(a => a.UserName == userName && a.When.Year == DateTime.Now.Year && a.When.Month == DateTime.Now.Month)
    .Sum(a => a.Points);
(int Mine, int Leader) Points(UserRow user) => (PointsOf(user.UserName), data.Users.Max(u => PointsOf(u.UserName)));

app.MapPost("/api/Security/AuthenticateUser", async (HttpRequest request) =>
{
    JsonObject credentials = await Body(request);
    UserRow user = data.Users.FirstOrDefault(u => u.UserName == Text(credentials, "UserName") && u.Password == Text(credentials, "Password"));
    if (user == null)
    {
        return Json("");
    }
    string sessionId = Guid.NewGuid().ToString("N");
    sessions[sessionId] = user;
    return Json(sessionId);
});

app.MapPost("/api/Security/GetUser", (JsonElement sessionId) =>
    sessions.TryGetValue(sessionId.GetString() ?? "", out UserRow user)
        ? Json(new { user.UserId, user.UserName, SessionId = sessionId.GetString(), user.Roles })
        : Results.NotFound());

app.MapPost("/api/PA/CheckIfPracticeExistsByConfirmationCode", () => Json(false));

app.MapPost("/api/PA/GetUIData", (JsonElement userId) =>
{
    UserRow user = data.Users.FirstOrDefault(u => u.UserId == userId.GetInt32());
    if (user == null)
    {
        return Results.NotFound();
    }
    var (mine, leader) = Points(user);
    return Json(new { data.Specialties, data.Payers, data.ReferringProviders, MonthlyEarnedPoints = mine.ToString(), LeaderPoints = leader.ToString() });
});

app.MapPost("/api/PA/GetPatients", async (HttpRequest request) =>
{
    JsonObject search = await Body(request);
    return Json(data.Patients.Where(p =>
        StartsWith(p.LastName, Text(search, "PatientLastName"))
        && StartsWith(p.FirstName, Text(search, "PatientFirstName"))
        && (Text(search, "PatientDOB") == "" || p.DOB == Text(search, "PatientDOB"))
        && (Digits(Text(search, "Phone")) == "" || Digits(p.CellPhone) == Digits(Text(search, "Phone")))));
});

app.MapGet("/api/PA/GetCareGapsByPatient", (int patientId) =>
    Json(data.Gaps.Where(g => g.PatientId == patientId).Select(g =>
    {
        Measure measure = MeasureOf(g);
        return new
        {
            g.RevGapId, measure.MeasureId, measure.MeasureName, measure.SpecialtyID,
            PayerLookupId = data.Patients.First(p => p.PatientId == patientId).PayerLookupID,
            MelbeVelSearchHistoryID = g.SearchHistoryID, measure.ContractMessage, measure.Tooltip,
            HasHEDISPDF = measure.Hedis == null ? 0 : 1, HasAckPDF = measure.Ack == null ? 0 : 1, g.GapStatusId
        };
    })));

app.MapPost("/api/PA/GetPAUserSavedSearches", (JsonElement userName) =>
    Json(searches.Values.Where(s => Text(s, "PracticeUserName") == userName.GetString())
        .GroupBy(s => Text(s, "SearchName")).Select(same => same.Last())));

app.MapPost("/api/PA/SearchProviders", async (HttpRequest request) =>
{
    JsonObject search = await Body(request);
    string searchHistoryId = (searches.Count + 1).ToString();
    searches[searchHistoryId] = search;

    data.Zips.TryGetValue(Text(search, "Zipcode"), out double[] origin);
    double.TryParse(Text(search, "Radius"), out double radius);
    string specialty = Text(search, "Speciality"), npi = Text(search, "NPI"), gender = Text(search, "Gender"), payer = Text(search, "PayerID");
    var found = data.Providers
        .Where(p => npi == "" ? p.SpecialtyID == specialty : p.NPI == npi)
        .Where(p => StartsWith(p.LastName, Text(search, "LastName")) && StartsWith(p.FirstName, Text(search, "FirstName")))
        .Where(p => gender == "" || gender == "-1" || p.Gender == gender)
        .Where(p => payer == "" || payer == "0" || payer == "-1" || p.PayerIDs.Any(id => id.ToString() == payer))
        .Where(p => p.PracticeName.Contains(Text(search, "PracticeName").Replace("%", "").Trim(), StringComparison.OrdinalIgnoreCase))
        .Select(p => (Provider: p, Miles: origin == null ? double.MaxValue : Miles(origin, data.Zips[p.Zip])))
        .Where(p => p.Miles <= radius)
        .OrderBy(p => p.Miles);
    return Json(found.Select(p =>
    {
        string name = p.Provider.FirstName + " " + p.Provider.LastName;
        string specialtyName = data.Specialties.First(s => s.SpecialtyID == p.Provider.SpecialtyID).SpecialtyName;
        return new
        {
            SearchHistoryID = searchHistoryId, p.Provider.NPI, SelectedProviderName = name, Specialty = specialtyName,
            Distance = p.Miles.ToString("0.0"),
            PrintProfile = string.Join("\n", name, specialtyName, p.Provider.PracticeName, p.Provider.Address, "Phone: " + p.Provider.Phone, "NPI: " + p.Provider.NPI)
        };
    }));
});

app.MapPost("/api/PA/SaveProviderPIChoice", async (HttpRequest request) =>
{
    JsonObject choice = await Body(request);
    string searchHistoryId = Text(choice, "SearchHistoryID");
    if (!searches.TryGetValue(searchHistoryId, out JsonObject search))
    {
        return Results.NotFound();
    }
    Gap gap = GapOf(Text(choice, "RevGapId"));
    if (gap != null)
    {
        gap.SearchHistoryID = searchHistoryId;
    }
    choices.Add(new Saved(Text(search, "PracticeUserName"), DateTime.Now, gap == null ? 0 : MeasureOf(gap).Points,
        searchHistoryId, Text(choice, "SelectedProviderName"), Text(choice, "PrintProfile"), null, 0));
    return Results.Ok();
});

app.MapPost("/api/PA/GetUserPoints", (JsonElement userId) =>
{
    UserRow user = data.Users.FirstOrDefault(u => u.UserId == userId.GetInt32());
    if (user == null)
    {
        return Results.NotFound();
    }
    var (mine, leader) = Points(user);
    return Json(new { Key = mine.ToString(), Value = leader.ToString() });
});

app.MapGet("/api/PA/GetPDF", (string measureId, string type, string payerLookupId) =>
{
    List<string> lines = null;
    Measure measure = data.Measures.FirstOrDefault(m => m.MeasureId == measureId);
    string text = type == "ACK" ? measure?.Ack : type == "HEDIS" ? measure?.Hedis : null;
    if (text != null)
    {
        lines = new List<string> { type == "ACK" ? "Care Gap Acknowledgement" : "HEDIS Definition and Coding", measure.MeasureId + " - " + measure.MeasureName, "", text };
    }
    Patient patient = data.Patients.FirstOrDefault(p => p.PayerLookupID.ToString() == payerLookupId);
    if (type == "GAPS" && patient != null)
    {
        lines = new List<string> { "Patient Gaps Report", patient.LastName + ", " + patient.FirstName + "  DOB " + patient.DOB, "" };
        lines.AddRange(data.Gaps.Where(g => g.PatientId == patient.PatientId)
            .Select(g => MeasureOf(g).MeasureName + ": " + StatusName(g.GapStatusId) + (g.SearchHistoryID == null ? "" : ", referred")));
    }
    return Json(new { FileContent = lines == null ? null : Pdf(lines) });
});

app.MapPost("/api/PA/SaveGapDocuments", async (HttpRequest request) =>
{
    JsonObject document = await Body(request);
    Gap gap = GapOf(Text(document, "RevGapId"));
    if (gap == null)
    {
        return Results.NotFound();
    }
    gap.GapStatusId = (int)document["ReasonId"];
    documents.Add(new Saved(Text(document, "CreatedBy"), DateTime.Now, MeasureOf(gap).Points, null, null, null,
        Text(document, "Comments"), (document["Files"] as JsonArray)?.Count ?? 0));
    return Results.Ok();
});

app.MapGet("/Referral", (string sessionId, string searchHistoryId) =>
{
    Saved choice = choices.LastOrDefault(c => c.SearchHistoryID == searchHistoryId);
    if (!sessions.ContainsKey(sessionId ?? "") || choice == null)
    {
        return Results.NotFound();
    }
    JsonObject search = searches[searchHistoryId];
    return Html("Referral", "Patient: " + Text(search, "PatientLastName") + ", " + Text(search, "PatientFirstName") + "  DOB " + Text(search, "PatientDOB"),
        "Provider: " + choice.ProviderName, choice.Profile.Replace("\n", "; "));
});

app.MapGet("/MonthlyPoints", (string sessionId) =>
{
    if (!sessions.TryGetValue(sessionId ?? "", out UserRow user))
    {
        return Results.NotFound();
    }
    var (mine, leader) = Points(user);
    return Html("Monthly Points", user.UserName + ": " + mine + " points this month", "Leader: " + leader + " points this month");
});

app.Run();

static string StatusName(int gapStatusId) => gapStatusId switch
{
    4 => "open",
    11 => "acknowledged",
    7 => "completed at the office",
    _ => "attested",
};

static double Miles(double[] from, double[] to)
{
    double Radians(double degrees) => degrees * Math.PI / 180;
    double a = Math.Pow(Math.Sin(Radians(to[0] - from[0]) / 2), 2)
        + Math.Cos(Radians(from[0])) * Math.Cos(Radians(to[0])) * Math.Pow(Math.Sin(Radians(to[1] - from[1]) / 2), 2);
    return 3958.8 * 2 * Math.Asin(Math.Sqrt(a));
}

// A one-page PDF of the lines in Helvetica, long lines wrapped.
static byte[] Pdf(IEnumerable<string> lines)
{
    var content = new StringBuilder("BT /F1 11 Tf 50 800 Td 15 TL\n");
    foreach (string line in lines.SelectMany(l => l.Length == 0 ? new[] { l } : System.Text.RegularExpressions.Regex.Matches(l, @"(.{1,85})(\s+|$)").Select(m => m.Groups[1].Value)))
    {
        content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
    }
    content.Append("ET");
    string[] objects =
    {
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
    };
    var pdf = new StringBuilder("%PDF-1.4\n");
    var offsets = new List<int>();
    for (int i = 0; i < objects.Length; i++)
    {
        offsets.Add(pdf.Length);
        pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
    }
    int xref = pdf.Length;
    pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
    offsets.ForEach(offset => pdf.Append(offset.ToString("D10")).Append(" 00000 n \n"));
    pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
    // Non-ASCII characters become '?', one byte each, so the offsets above stay right.
    return Encoding.ASCII.GetBytes(pdf.ToString());
}

class Data
{
    public string ApiUser { get; set; }
    public string ApiPassword { get; set; }
    public List<UserRow> Users { get; set; }
    public List<Specialty> Specialties { get; set; }
    public List<JsonObject> Payers { get; set; }
    public List<JsonObject> ReferringProviders { get; set; }
    public Dictionary<string, double[]> Zips { get; set; }
    public List<Patient> Patients { get; set; }
    public List<Measure> Measures { get; set; }
    public List<Gap> Gaps { get; set; }
    public List<Provider> Providers { get; set; }
}

record Specialty(string SpecialtyID, string SpecialtyName);
record UserRow(int UserId, string UserName, string Password, Dictionary<int, string> Roles);
record Patient(int PatientId, string LastName, string FirstName, string DOB, string CellPhone, string Zip, int PayerLookupID);
record Measure(string MeasureId, string MeasureName, int SpecialtyID, int Points, string Tooltip, string ContractMessage, string Hedis, string Ack);
record Provider(string NPI, string FirstName, string LastName, string Gender, string SpecialtyID, string PracticeName, string Address, string Phone, string Zip, int[] PayerIDs);

class Gap
{
    public int RevGapId { get; set; }
    public int PatientId { get; set; }
    public string MeasureId { get; set; }
    public int GapStatusId { get; set; }
    public string SearchHistoryID { get; set; }
}

// A provider choice or a gap document that a user saved, and the points it earned.
record Saved(string UserName, DateTime When, int Points, string SearchHistoryID, string ProviderName, string Profile, string Comments, int FileCount);
