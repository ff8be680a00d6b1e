/*
 * Composes and starts the web host: controllers with URL-segment API versioning, the SQLite-backed
 * context, the services behind their interfaces, and typed HTTP clients for the order service and
 * the report server. It then creates the database schema if absent and maps the controllers.
 */
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.OrderService.Business;
using GALREVAN.OrderService.Client;
using GALREVAN.ZalroLio.Business.BillingReport;
using GALREVAN.ZalroLio.Business.IMN;
using GALREVAN.ZalroLio.Business.MMSI;
using GALREVAN.ZalroLio.Business.SubscriptionFeeExtensions;
using GALREVAN.ZalroLio.Business.SubscriptionFeeLog;
using GALREVAN.ZalroLio.Business.SubscriptionLog;
using GALREVAN.ZalroLio.Business.TransactionSummaries;
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.ETLBusiness.SsrsReports;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
builder.Services.AddApiVersioning(options => options.ApiVersionReader = new UrlSegmentApiVersionReader()).AddMvc();
builder.Services.AddDbContext<ZalroLioDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("ZalroLio")));
builder.Services.AddSingleton<IHttpRequestHelper, HttpRequestHelper>();
builder.Services.AddScoped<IIMNService, IMNService>();
builder.Services.AddScoped<IMmsiService, MmsiService>();
builder.Services.AddScoped<ISubscriptionFeeExtensionsService, SubscriptionFeeExtensionsService>();
builder.Services.AddScoped<ISubscriptionFeeLogsService, SubscriptionFeeLogsService>();
builder.Services.AddScoped<ISubscriptionLogsService, SubscriptionLogsService>();
builder.Services.AddScoped<IOrderService, OrderService>();
builder.Services.AddScoped<ITransactionSummariesServices, TransactionSummariesServices>();
// The lambda runs when a client is created, and a missing OrderService:BaseUrl then throws.
builder.Services.AddHttpClient<IOrderServiceClient, OrderServiceClient>(client => client.BaseAddress = new Uri(builder.Configuration["OrderService:BaseUrl"]!));
// The catalogue service reads its settings once, in its constructor, so one instance keeps them
// for the host's life.
builder.Services.AddSingleton<ISsrsReportService, SsrsReportService>();
builder.Services.AddScoped<ISsrsReportOptionService, SsrsReportOptionService>();
builder.Services.AddHttpClient<IBillingReportExecutionServices, BillingReportExecutionServices>();

var app = builder.Build();

// The context is registered as scoped, so a scope is needed to resolve it outside a request;
// EnsureCreated builds the schema only when the database does not exist.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<ZalroLioDbContext>().Database.EnsureCreated();
}

app.MapControllers();
app.Run();

public partial class Program;
