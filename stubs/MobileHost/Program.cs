// Stands in for the phone: starts the mobile app (its own MauiProgram) on this machine against the API, prints the
// texts of the page shown, and takes the user's fingers as lines: "tab N", "tap <text>", "set <N> <value>",
// "answer <text>", "scroll", "print", "push <notice>", "quit".
// Settings (environment): Api__BaseUrl, Device__AppData, Device__Photos, Device__Latitude, Device__Longitude.
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using MobileHost;
using NORRIRA.Forms.Mobile.Application.Common;

// Reads device settings from the environment, then runs the app on the dispatcher's loop thread.
// About every 300 ms it reprints the current page's texts when they change and handles at most one
// console line, which a background thread queues; end of input becomes quit.
var settings = new DeviceSettings();
settings.AppDataDirectory = Environment.GetEnvironmentVariable("Device__AppData") ?? settings.AppDataDirectory;
settings.PhotosDirectory = Environment.GetEnvironmentVariable("Device__Photos") ?? settings.PhotosDirectory;
if (double.TryParse(Environment.GetEnvironmentVariable("Device__Latitude"), CultureInfo.InvariantCulture, out var latitude)) settings.Latitude = latitude;
if (double.TryParse(Environment.GetEnvironmentVariable("Device__Longitude"), CultureInfo.InvariantCulture, out var longitude)) settings.Longitude = longitude;

var host = DeviceHost.Create(settings);
var lines = new System.Collections.Concurrent.BlockingCollection<string>();
_ = Task.Run(() =>
{
    string? line;
    while ((line = Console.ReadLine()) != null) lines.Add(line);
    lines.Add("quit");
});

host.Dispatcher.Run(async () =>
{
    host.Start();
    var shown = "";
    while (true)
    {
        await Task.Delay(300);
        var texts = DeviceHost.TextsOf(host.CurrentPage);
        if (texts != shown)
        {
            shown = texts;
            Console.WriteLine("----- " + host.CurrentPage.GetType().Name + " -----");
            Console.Write(texts);
        }
        if (!lines.TryTake(out var command)) continue;
        var parts = command.Split(' ', 2);
        switch (parts[0])
        {
            case "quit":
                return;
            case "tab":
                host.ShowTab(int.Parse(parts[1]));
                break;
            case "tap":
                if (!host.Tap(parts[1])) Console.WriteLine("[host] nothing to tap shows " + parts[1]);
                break;
            case "set":
                var input = parts[1].Split(' ', 2);
                if (!host.Set(int.Parse(input[0]), input.Length > 1 ? input[1] : "")) Console.WriteLine("[host] no input " + input[0]);
                break;
            case "answer":
                DeviceServices.Answers.Enqueue(parts[1]);
                break;
            case "scroll":
                if (!host.Scroll()) Console.WriteLine("[host] no list to scroll");
                break;
            case "print":
                shown = "";
                break;
            case "push":
                using (var scope = host.Services.CreateScope())
                {
                    await scope.ServiceProvider.GetRequiredService<IPushNotificationService>().OnMessageReceived(parts.Length > 1 ? parts[1] : "");
                }
                Console.WriteLine("[push] stored");
                break;
        }
    }
});
