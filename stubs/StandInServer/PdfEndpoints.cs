// Stands in for a Stirling-PDF server (the PDF converter's PDFHomePageViewModel, setting AppGlobalSettings.PDFConverterHost):
// POST /api/v1/{tool}, multipart "fileInput" (one or more files) and the tool's fields; the reply is the resulting file
// (Content-Disposition names it), or 400 with the tool's error. The work is done by qpdf and poppler-utils:
//   general/merge-pdfs (pdfunite), general/rotate-pdf (angle; qpdf --rotate), convert/pdf/img (dpi; pdftoppm, the pages
//   as PNGs in a .zip), convert/pdf/text (pdftotext), security/add-password and security/remove-password (password; qpdf).
using System.IO.Compression;

namespace StandInServer;

public static class PdfEndpoints
{
    public static void MapPdfEndpoints(this WebApplication app)
    {
        app.MapPost("/api/v1/{**tool}", async (string tool, HttpRequest req, CancellationToken ct) =>
        {
            if (!req.HasFormContentType) return Results.Text("multipart form expected", statusCode: 400);
            var form = await req.ReadFormAsync(ct);
            var files = form.Files.GetFiles("fileInput");
            if (files.Count == 0) return Results.Text("fileInput is required", statusCode: 400);
            var dir = Directory.CreateTempSubdirectory("standin_pdf_").FullName;
            try
            {
                var inputs = new List<string>();
                foreach (var f in files)
                {
                    var path = Path.Combine(dir, $"in{inputs.Count}.pdf");
                    await using (var s = File.Create(path)) await f.CopyToAsync(s, ct);
                    inputs.Add(path);
                }
                var name = Path.GetFileNameWithoutExtension(files[0].FileName);
                var output = Path.Combine(dir, "out");
                var password = form["password"].ToString();
                (string? file, string[] args, string result) job = tool switch
                {
                    "general/merge-pdfs" => ("pdfunite", [.. inputs, output], $"{name}_merged.pdf"),
                    "general/rotate-pdf" => ("qpdf", [$"--rotate=+{form["angle"]}", inputs[0], output], $"{name}_rotated.pdf"),
                    "convert/pdf/img" => ("pdftoppm", ["-png", "-r", form["dpi"].ToString() is { Length: > 0 } dpi ? dpi : "72", inputs[0], Path.Combine(dir, "page")], $"{name}.zip"),
                    "convert/pdf/text" => ("pdftotext", ["-layout", inputs[0], output], $"{name}.txt"),
                    "security/add-password" => ("qpdf", ["--encrypt", password, password, "256", "--", inputs[0], output], $"{name}_password.pdf"),
                    "security/remove-password" => ("qpdf", [$"--password={password}", "--decrypt", inputs[0], output], $"{name}_password_removed.pdf"),
                    _ => (null, [], ""),
                };
                var (file, args, result) = job;
                if (file == null) return Results.NotFound();
                var r = await Speech.RunAsync(file, ct, args);
                if (r.code != 0 && !(file == "qpdf" && r.code == 3)) // qpdf: 3 = done with warnings
                    return Results.Text($"{tool}: {r.stderr.Trim()}", statusCode: 400);
                if (tool == "convert/pdf/img")
                {
                    using var zip = new MemoryStream();
                    using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                        foreach (var page in Directory.GetFiles(dir, "page*.png").Order())
                            archive.CreateEntryFromFile(page, $"{name}_{Path.GetFileName(page)}");
                    return Results.File(zip.ToArray(), "application/zip", result);
                }
                return Results.File(await File.ReadAllBytesAsync(output, ct), result.EndsWith(".txt") ? "text/plain" : "application/pdf", result);
            }
            finally { Directory.Delete(dir, true); }
        });
    }
}
