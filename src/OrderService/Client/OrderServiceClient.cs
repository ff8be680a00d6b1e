/*
 * Fetches one application's orders for one day from the order service as a typed JSON envelope.
 */
using System.Net.Http.Json;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Constants;
using GALREVAN.OrderService.Business;

namespace GALREVAN.OrderService.Client;

public interface IOrderServiceClient
{
    Task<ResponseObject<List<OrderGroup>>> GetOrdersAsync(Guid applicationId, DateTime orderDate);
}

/// <summary>A typed client of the order service at <c>OrderService:BaseUrl</c>.</summary>
public class OrderServiceClient : IOrderServiceClient
{
    private readonly HttpClient _httpClient;

    public OrderServiceClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<ResponseObject<List<OrderGroup>>> GetOrdersAsync(Guid applicationId, DateTime orderDate)
    {
        // The date is sent as yyyy-MM-dd, which drops any time. An empty body yields a new
        // envelope with the default Code 200 and null Data, and a failure status throws
        // HttpRequestException.
        return await _httpClient.GetFromJsonAsync<ResponseObject<List<OrderGroup>>>(
            $"v1/orders?applicationId={applicationId}&orderDate={orderDate:yyyy-MM-dd}",
            JsonSerializerOptionConstants.DefaultOption) ?? new ResponseObject<List<OrderGroup>>();
    }
}
