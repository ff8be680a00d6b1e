// Stand-in program for the hosts that GALREVAN.ZalroLio.Apis calls and that can't be had here; each file beside
// this one says which host it stands in for. Written from the API's own calls. Listens on http://127.0.0.1:5081
// unless --urls says otherwise.
namespace GALREVAN.Stubs.Hosts;

public static class StandInHosts
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.Create(args);
        app.Urls.Add(app.Configuration["urls"] ?? "http://127.0.0.1:5081");
        OrderServiceStandIn.Map(app);
        ReportServerStandIn.Map(app);
        return app;
    }
}
