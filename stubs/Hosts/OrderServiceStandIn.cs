// Stand-in for the order service: keeps in memory the order groups posted to it, and answers the groups of one
// application and day as the order service answers them, {"data":[...]}.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace GALREVAN.Stubs.Hosts;

public static class OrderServiceStandIn
{
    public static void Map(WebApplication app)
    {
        var orderGroups = new ConcurrentQueue<JsonObject>();

        app.MapPost("/v1/orders", (JsonObject orderGroup) =>
        {
            orderGroups.Enqueue(orderGroup);
            return orderGroup;
        });

        app.MapGet("/v1/orders", (Guid applicationId, DateTime orderDate) => new
        {
            data = orderGroups.Where(orderGroup => (Guid?)orderGroup["applicationId"] == applicationId
                && ((DateTime?)orderGroup["orderDate"])?.Date == orderDate.Date)
        });
    }
}
