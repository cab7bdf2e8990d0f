// Stands in for the portal that loads the forms UI part (NORRIRA.Forms.UI): the host's part and no more. The forms web API's
// address (named client "PortalApi") and this host's address come from appsettings.json (PortalApi:BaseUrl, Urls);
// the UI part's access gate reads EnableFormsAuthorization from there too.
using NORRIRA.Forms.UI;

var builder = WebApplication.CreateBuilder(args);
builder.RegisterUI();
builder.Services.AddHttpClient("PortalApi", client => client.BaseAddress = new Uri(builder.Configuration["PortalApi:BaseUrl"]));

var app = builder.Build();
// the gate reads the matched endpoint, so it goes after the routing that WebApplication puts first
DependencyInjection.AddAuthorization(app);
app.RegisterApp();
app.Run();
