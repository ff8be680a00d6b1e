/*
 * Supplies choices for the billing reports' parameters from stored transaction summaries. These
 * are the months that have data and, for a chosen month, the customers of type AAIC or KHQT, each
 * as a Value and a Label.
 */
using System.Globalization;
using GALREVAN.ZalroLio.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ZalroLio.ETLBusiness.SsrsReports;

public class SsrsReportOptionModel
{
    public string? Value { get; set; }

    public string? Label { get; set; }
}

public interface ISsrsReportOptionService
{
    Task<IReadOnlyCollection<SsrsReportOptionModel>> GetMonthsAsync();

    Task<IReadOnlyCollection<SsrsReportOptionModel>> GetAaicCustomersAsync(DateTime thang);

    Task<IReadOnlyCollection<SsrsReportOptionModel>> GetKhqtCustomersAsync(DateTime thang);
}

/// <summary>The values that the billing reports' parameters can take, read from the transaction summaries.</summary>
public class SsrsReportOptionService : ISsrsReportOptionService
{
    private readonly ZalroLioDbContext _dbContext;

    public SsrsReportOptionService(ZalroLioDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>The months that have summaries, newest first.</summary>
    public async Task<IReadOnlyCollection<SsrsReportOptionModel>> GetMonthsAsync()
    {
        // Distinct and ordering run in the database on the stored first-of-month values, so each
        // month appears once.
        var months = await _dbContext.TransactionSummaries.Select(summary => summary.Month).Distinct().OrderByDescending(month => month).ToListAsync();
        // Month 3 gives a Value ending in "-03-01" and a Label starting "03/"; the invariant
        // culture keeps the digits and separators fixed.
        return months.Select(month => new SsrsReportOptionModel
        {
            Value = month.ToString("yyyy-MM-01", CultureInfo.InvariantCulture),
            Label = month.ToString("MM/yyyy", CultureInfo.InvariantCulture)
        }).ToList();
    }

    public Task<IReadOnlyCollection<SsrsReportOptionModel>> GetAaicCustomersAsync(DateTime thang)
    {
        return GetCustomersAsync(thang, "AAIC");
    }

    public Task<IReadOnlyCollection<SsrsReportOptionModel>> GetKhqtCustomersAsync(DateTime thang)
    {
        return GetCustomersAsync(thang, "KHQT");
    }

    /// <summary>The distinct customers of that month's summaries of one customer type.</summary>
    private async Task<IReadOnlyCollection<SsrsReportOptionModel>> GetCustomersAsync(DateTime thang, string customerType)
    {
        // The argument is cut back to day 1 of its month, so any day or time within the month
        // selects the same summaries.
        var month = new DateTime(thang.Year, thang.Month, 1);
        // Distinct works on code and name pairs, so one code stored with two names yields two
        // options.
        var customers = await _dbContext.TransactionSummaries
            .Where(summary => summary.Month == month && summary.CustomerType == customerType)
            .Select(summary => new { summary.CustomerCode, summary.CustomerName }).Distinct().ToListAsync();
        // Sorting by code happens in memory, after the fetch.
        return customers.OrderBy(customer => customer.CustomerCode)
            .Select(customer => new SsrsReportOptionModel { Value = customer.CustomerCode, Label = customer.CustomerName }).ToList();
    }
}
