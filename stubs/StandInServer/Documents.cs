// Stand-in for the document-producing side of the cloud chatbot service (the AI that builds a PDF, DOCX,
// XLSX or PPTX for AIPDFGeneratorService, AIDOCXGeneratorService, AIXLSXGeneratorService and
// AIPPTXGeneratorService): makes a minimal, valid file of the asked type from lines of text computed from
// the request. PDF is written by hand (one page, Helvetica); the Office files are zip packages made with
// System.IO.Compression holding only the parts their formats require.
using System.IO.Compression;
using System.Security;
using System.Text;

namespace StandInServer;

public static class Documents
{
    public static byte[] Make(string kind, string title, IReadOnlyList<string> lines) => kind switch
    {
        "pdf" => Pdf(title, lines),
        "docx" => Docx(title, lines),
        "xlsx" => Xlsx(title, lines),
        "pptx" => Pptx(title, lines),
        _ => throw new ArgumentException("unknown document kind " + kind),
    };

    static string X(string s) => SecurityElement.Escape(new string(s.Where(c => c == '\t' || c == '\n' || c >= ' ').ToArray())) ?? "";

    public static byte[] Pdf(string title, IReadOnlyList<string> lines)
    {
        static string Esc(string s) => new string(s.Select(c => c < 32 || c > 126 ? '?' : c).ToArray())
            .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var wrapped = new[] { title }.Concat(lines).SelectMany(l => Wrap(l, 90)).Take(58).ToList();
        var content = new StringBuilder("BT /F1 16 Tf 50 800 Td 16 TL\n");
        for (int i = 0; i < wrapped.Count; i++)
        {
            content.Append($"({Esc(wrapped[i])}) Tj T*\n");
            if (i == 0) content.Append("/F1 11 Tf 13 TL\n");
        }
        content.Append("ET\n");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.ASCII.GetByteCount(content.ToString())} >>\nstream\n{content}endstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    static IEnumerable<string> Wrap(string line, int width)
    {
        if (line.Length == 0) { yield return ""; yield break; }
        for (int i = 0; i < line.Length; i += width) yield return line.Substring(i, Math.Min(width, line.Length - i));
    }

    static byte[] Zip(params (string name, string xml)[] parts)
    {
        using var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            foreach (var (name, xml) in parts)
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
                w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n" + xml);
            }
        return ms.ToArray();
    }

    const string Pkg = "http://schemas.openxmlformats.org/package/2006/";
    const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    const string Ct = "application/vnd.openxmlformats-officedocument.";

    static string Types(params (string part, string type)[] overrides) =>
        $"<Types xmlns=\"{Pkg}content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
        + string.Concat(overrides.Select(o => $"<Override PartName=\"{o.part}\" ContentType=\"{Ct}{o.type}\"/>")) + "</Types>";

    static string Rels(params (string type, string target)[] rels) =>
        $"<Relationships xmlns=\"{Pkg}relationships\">"
        + string.Concat(rels.Select((r, i) => $"<Relationship Id=\"rId{i + 1}\" Type=\"{Rel}/{r.type}\" Target=\"{r.target}\"/>")) + "</Relationships>";

    public static byte[] Docx(string title, IReadOnlyList<string> lines)
    {
        var body = $"<w:p><w:r><w:rPr><w:b/><w:sz w:val=\"32\"/></w:rPr><w:t xml:space=\"preserve\">{X(title)}</w:t></w:r></w:p>"
            + string.Concat(lines.Select(l => $"<w:p><w:r><w:t xml:space=\"preserve\">{X(l)}</w:t></w:r></w:p>"));
        return Zip(
            ("[Content_Types].xml", Types(("/word/document.xml", "wordprocessingml.document.main+xml"))),
            ("_rels/.rels", Rels(("officeDocument", "word/document.xml"))),
            ("word/document.xml", $"<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>{body}<w:sectPr/></w:body></w:document>"));
    }

    public static byte[] Xlsx(string title, IReadOnlyList<string> lines)
    {
        // Column A: line number, column B: the text, column C: its length; row 1 is the header.
        static string Str(string r, string s) => $"<c r=\"{r}\" t=\"inlineStr\"><is><t xml:space=\"preserve\">{X(s)}</t></is></c>";
        var rows = new StringBuilder($"<row r=\"1\">{Str("A1", "#")}{Str("B1", title)}{Str("C1", "Length")}</row>");
        for (int i = 0; i < lines.Count; i++)
        {
            var r = i + 2;
            rows.Append($"<row r=\"{r}\"><c r=\"A{r}\"><v>{i + 1}</v></c>{Str("B" + r, lines[i])}<c r=\"C{r}\"><v>{lines[i].Length}</v></c></row>");
        }
        const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        return Zip(
            ("[Content_Types].xml", Types(("/xl/workbook.xml", "spreadsheetml.sheet.main+xml"), ("/xl/worksheets/sheet1.xml", "spreadsheetml.worksheet+xml"))),
            ("_rels/.rels", Rels(("officeDocument", "xl/workbook.xml"))),
            ("xl/workbook.xml", $"<workbook xmlns=\"{main}\" xmlns:r=\"{Rel}\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
            ("xl/_rels/workbook.xml.rels", Rels(("worksheet", "worksheets/sheet1.xml"))),
            ("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"{main}\"><sheetData>{rows}</sheetData></worksheet>"));
    }

    public static byte[] Pptx(string title, IReadOnlyList<string> lines)
    {
        const string ns = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"" + Rel + "\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
        const string group = "<p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/>";
        static string Box(int id, string name, long y, long cy, IEnumerable<string> paras, int size) =>
            $"<p:sp><p:nvSpPr><p:cNvPr id=\"{id}\" name=\"{name}\"/><p:cNvSpPr txBox=\"1\"/><p:nvPr/></p:nvSpPr><p:spPr><a:xfrm><a:off x=\"457200\" y=\"{y}\"/><a:ext cx=\"8229600\" cy=\"{cy}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></p:spPr>"
            + "<p:txBody><a:bodyPr wrap=\"square\"/><a:lstStyle/>"
            + string.Concat(paras.Select(t => $"<a:p><a:r><a:rPr lang=\"en-US\" sz=\"{size}\"/><a:t>{X(t)}</a:t></a:r></a:p>")) + "</p:txBody></p:sp>";
        var slide = $"<p:sld {ns}><p:cSld><p:spTree>{group}{Box(2, "Title", 300000, 900000, new[] { title }, 3200)}{Box(3, "Body", 1300000, 5200000, lines.Take(20), 1600)}</p:spTree></p:cSld><p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sld>";
        var colors = new[] { ("dk1", "000000"), ("lt1", "FFFFFF"), ("dk2", "1F497D"), ("lt2", "EEECE1"), ("accent1", "4F81BD"), ("accent2", "C0504D"), ("accent3", "9BBB59"), ("accent4", "8064A2"), ("accent5", "4BACC6"), ("accent6", "F79646"), ("hlink", "0000FF"), ("folHlink", "800080") };
        const string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
        string Three(string item) => item + item + item;
        var theme = $"<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"StandIn\"><a:themeElements><a:clrScheme name=\"StandIn\">"
            + string.Concat(colors.Select(c => $"<a:{c.Item1}><a:srgbClr val=\"{c.Item2}\"/></a:{c.Item1}>"))
            + "</a:clrScheme><a:fontScheme name=\"StandIn\"><a:majorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont><a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>"
            + $"<a:fmtScheme name=\"StandIn\"><a:fillStyleLst>{Three(fill)}</a:fillStyleLst><a:lnStyleLst>{Three($"<a:ln w=\"9525\">{fill}</a:ln>")}</a:lnStyleLst>"
            + $"<a:effectStyleLst>{Three("<a:effectStyle><a:effectLst/></a:effectStyle>")}</a:effectStyleLst><a:bgFillStyleLst>{Three(fill)}</a:bgFillStyleLst></a:fmtScheme></a:themeElements></a:theme>";
        var clrMap = "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>";
        return Zip(
            ("[Content_Types].xml", Types(("/ppt/presentation.xml", "presentationml.presentation.main+xml"), ("/ppt/slideMasters/slideMaster1.xml", "presentationml.slideMaster+xml"),
                ("/ppt/slideLayouts/slideLayout1.xml", "presentationml.slideLayout+xml"), ("/ppt/slides/slide1.xml", "presentationml.slide+xml"), ("/ppt/theme/theme1.xml", "theme+xml"))),
            ("_rels/.rels", Rels(("officeDocument", "ppt/presentation.xml"))),
            ("ppt/presentation.xml", $"<p:presentation {ns}><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rId1\"/></p:sldMasterIdLst><p:sldIdLst><p:sldId id=\"256\" r:id=\"rId2\"/></p:sldIdLst><p:sldSz cx=\"9144000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>"),
            ("ppt/_rels/presentation.xml.rels", Rels(("slideMaster", "slideMasters/slideMaster1.xml"), ("slide", "slides/slide1.xml"), ("theme", "theme/theme1.xml"))),
            ("ppt/slideMasters/slideMaster1.xml", $"<p:sldMaster {ns}><p:cSld><p:spTree>{group}</p:spTree></p:cSld>{clrMap}<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rId1\"/></p:sldLayoutIdLst></p:sldMaster>"),
            ("ppt/slideMasters/_rels/slideMaster1.xml.rels", Rels(("slideLayout", "../slideLayouts/slideLayout1.xml"), ("theme", "../theme/theme1.xml"))),
            ("ppt/slideLayouts/slideLayout1.xml", $"<p:sldLayout {ns}><p:cSld><p:spTree>{group}</p:spTree></p:cSld><p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>"),
            ("ppt/slideLayouts/_rels/slideLayout1.xml.rels", Rels(("slideMaster", "../slideMasters/slideMaster1.xml"))),
            ("ppt/slides/slide1.xml", slide),
            ("ppt/slides/_rels/slide1.xml.rels", Rels(("slideLayout", "../slideLayouts/slideLayout1.xml"))),
            ("ppt/theme/theme1.xml", theme));
    }
}
