// Stand-in for the cloud chatbot's command and query generators: the replies that AISSHService,
// AIPowerShellService and AISQLQueryBuilderService run. Sits in front of POST /api/Chatbot/CompletionWithFiles
// and answers only when the system message asks for a shell/PowerShell command or an SQL query; every other
// request goes on to the general handler in Program.cs. The command is computed from the user's request: text
// quoted in backticks is the command itself; otherwise a shell command echoes the request, and an SQL query
// reads the schema table that the request names (COUNT(*) when it asks "how many").
using System.Text.RegularExpressions;

namespace StandInServer;

public static class ChatbotJobsEndpoints
{
    public static void MapChatbotJobsEndpoints(this WebApplication app) => app.Use(async (ctx, next) =>
    {
        if (ctx.Request.Path != "/api/Chatbot/CompletionWithFiles" || !ctx.Request.HasFormContentType
            || !ApiTokens.IsIssued(ctx.Request))
        {
            await next();
            return;
        }
        var form = await ctx.Request.ReadFormAsync();
        string system = form["systemMessage"].ToString(), message = form["message"].ToString();
        var m = Regex.Match(message, @"(?:User's request|Current request|SQL query for):\s*(.*?)(?:\n\n|$)", RegexOptions.Singleline);
        var request = m.Success ? m.Groups[1].Value.Trim() : message.Trim();
        var quoted = Regex.Match(request, "`([^`]+)`");
        string? reply = null;
        if (system.Contains("shell command generator") || system.Contains("PowerShell expert"))
            reply = quoted.Success ? quoted.Groups[1].Value : "echo '" + request.Replace("'", "") + "'";
        else if (system.Contains("expert SQL query generator"))
        {
            // "CREATE TABLE "public.items" (": each part of the qualified name quoted on its own
            var table = Regex.Matches(system, @"CREATE TABLE\s+(\S+)\s*\(").Select(t => t.Groups[1].Value)
                .Select(t => (open: "\"`[".Contains(t[0]) ? t[0].ToString() : "", parts: t.Trim('"', '`', '[', ']').Split('.')))
                .Where(t => Regex.IsMatch(request, @"\b" + Regex.Escape(t.parts.Last()) + @"\b", RegexOptions.IgnoreCase))
                .Select(t => string.Join(".", t.parts.Select(p => t.open + p + (t.open == "[" ? "]" : t.open)))).FirstOrDefault();
            reply = quoted.Success ? quoted.Groups[1].Value
                : table == null ? "-- no table of the schema is named in the request\nSELECT 1"
                : Regex.IsMatch(request, @"\bhow many\b|\bcount\b", RegexOptions.IgnoreCase) ? $"SELECT COUNT(*) AS count FROM {table}" : $"SELECT * FROM {table}";
        }
        if (reply == null)
        {
            await next();
            return;
        }
        await ctx.Response.WriteAsJsonAsync(new { message = reply });
    });
}
