// Stand-in for the SSRS report server's URL access: GET /ReportServer?{path}&rs:Format=PDF&{name}={value}...
// answers a one-page PDF whose text lists the report path and each parameter it was given; another format: 400.
using System.Text;

namespace GALREVAN.Stubs.Hosts;

public static class ReportServerStandIn
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/ReportServer", (HttpRequest request) =>
        {
            // This stub renders any path, even one that names no report, where SSRS answers an
            // item-not-found error. A request without rs:Format also gets 400 here, where SSRS
            // shows its HTML viewer.
            if (!string.Equals(request.Query["rs:Format"], "PDF", StringComparison.OrdinalIgnoreCase))
            {
                return Results.BadRequest("Only rs:Format=PDF is rendered here.");
            }

            var lines = request.Query.Where(parameter => parameter.Key != "rs:Format")
                .Select(parameter => string.IsNullOrEmpty(parameter.Value) ? parameter.Key : $"{parameter.Key} = {parameter.Value}");
            return Results.File(Pdf(lines.ToList()), "application/pdf");
        });
    }

    /// <summary>A one-page PDF with a line of Helvetica text for each line.</summary>
    private static byte[] Pdf(IReadOnlyList<string> lines)
    {
        var text = string.Concat(lines.Select((line, index) =>
            $"BT /F1 12 Tf 50 {780 - 20 * index} Td ({line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET\n"));
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {text.Length} >>\nstream\n{text}endstream"
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var index = 0; index < objects.Length; index++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{index + 1} 0 obj\n{objects[index]}\nendobj\n");
        }

        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}
