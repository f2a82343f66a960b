// Stand-in for WinUI's XAML compiler (XamlCompiler.exe), which only runs on Windows.
// Off Windows it gives each .xaml file the part of the generated code that the C# build needs:
// InitializeComponent, a field for each x:Name typed by its element, the base class named by the
// root element, and for an Application the entry point that starts it. Nothing here renders XAML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlStubGenerator
{
    [Generator]
    public sealed class XamlStubGenerator : IIncrementalGenerator
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";

        static readonly string[] PresentationNamespaces =
        {
            "Microsoft.UI.Xaml.Controls", "Microsoft.UI.Xaml.Controls.Primitives", "Microsoft.UI.Xaml",
            "Microsoft.UI.Xaml.Media", "Microsoft.UI.Xaml.Media.Animation", "Microsoft.UI.Xaml.Media.Imaging",
            "Microsoft.UI.Xaml.Media.Media3D", "Microsoft.UI.Xaml.Shapes", "Microsoft.UI.Xaml.Documents",
            "Microsoft.UI.Xaml.Input", "Microsoft.UI.Xaml.Data",
        };

        static readonly HashSet<string> Templates = new HashSet<string>
        {
            "DataTemplate", "ControlTemplate", "ItemsPanelTemplate",
        };

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var xamls = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((t, ct) => (t.Path, Text: t.GetText(ct)?.ToString()))
                .Collect();
            context.RegisterSourceOutput(xamls.Combine(context.CompilationProvider), (spc, pair) =>
            {
                var compilation = pair.Right;
                var byClass = new Dictionary<string, List<(string Path, XDocument Doc)>>();
                foreach (var (path, text) in pair.Left.OrderBy(x => x.Path, StringComparer.Ordinal))
                {
                    XDocument doc;
                    try { doc = XDocument.Parse(text ?? ""); } catch { continue; }
                    var cls = (string)doc.Root.Attribute(XName.Get("Class", XamlNs));
                    if (string.IsNullOrEmpty(cls)) continue;
                    if (!byClass.TryGetValue(cls, out var list)) byClass[cls] = list = new List<(string, XDocument)>();
                    list.Add((path, doc));
                }
                foreach (var kv in byClass)
                {
                    var type = compilation.GetTypeByMetadataName(kv.Key);
                    if (type == null || type.DeclaringSyntaxReferences.Length == 0) continue;
                    var trees = type.DeclaringSyntaxReferences.Select(r => Path.GetFullPath(r.SyntaxTree.FilePath)).ToList();
                    var chosen = kv.Value.FirstOrDefault(x => trees.Contains(Path.GetFullPath(x.Path) + ".cs"));
                    if (chosen.Doc == null)
                        chosen = kv.Value.FirstOrDefault(x => trees.Any(t => Path.GetDirectoryName(t) == Path.GetDirectoryName(Path.GetFullPath(x.Path))));
                    if (chosen.Doc == null && kv.Value.Count == 1) chosen = kv.Value[0];
                    if (chosen.Doc == null) continue;
                    spc.AddSource(kv.Key + ".g.cs", Generate(compilation, type, chosen.Doc));
                }
            });
        }

        static string Resolve(Compilation compilation, XName name)
        {
            var ns = name.NamespaceName;
            var local = name.LocalName;
            if (ns == Presentation)
            {
                foreach (var candidate in PresentationNamespaces)
                    if (compilation.GetTypeByMetadataName(candidate + "." + local) != null)
                        return "global::" + candidate + "." + local;
                return "global::Microsoft.UI.Xaml.Controls." + local;
            }
            if (ns == XamlNs) return "global::System." + (local == "Int32" ? "Int32" : local);
            if (ns.StartsWith("using:")) return "global::" + ns.Substring(6) + "." + local;
            if (ns.StartsWith("clr-namespace:")) return "global::" + ns.Substring(14).Split(';')[0] + "." + local;
            return null;
        }

        static void CollectNames(Compilation compilation, XElement element, List<(string Name, string Type, string Modifier)> fields)
        {
            foreach (var child in element.Elements())
            {
                var local = child.Name.LocalName;
                if (local.Contains("."))
                {
                    CollectNames(compilation, child, fields);
                    continue;
                }
                if (child.Name.NamespaceName == Presentation && Templates.Contains(local)) continue;
                var name = (string)child.Attribute(XName.Get("Name", XamlNs)) ?? (string)child.Attribute("Name");
                var type = Resolve(compilation, child.Name);
                if (!string.IsNullOrEmpty(name) && type != null && !name.Contains("{"))
                {
                    var modifier = ((string)child.Attribute(XName.Get("FieldModifier", XamlNs)) ?? "private").ToLowerInvariant();
                    fields.Add((name, type, modifier == "notpublic" ? "internal" : modifier));
                }
                CollectNames(compilation, child, fields);
            }
        }

        static string Generate(Compilation compilation, INamedTypeSymbol type, XDocument doc)
        {
            var fields = new List<(string Name, string Type, string Modifier)>();
            CollectNames(compilation, doc.Root, fields);
            var members = new HashSet<string>(type.GetMembers().Select(m => m.Name));
            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated>XAML stand-in (stubs/XamlStubGenerator)</auto-generated>");
            sb.AppendLine("#nullable disable");
            var ns = type.ContainingNamespace.IsGlobalNamespace ? null : type.ContainingNamespace.ToDisplayString();
            if (ns != null) sb.AppendLine("namespace " + ns + " {");
            var baseType = type.BaseType == null || type.BaseType.SpecialType == SpecialType.System_Object
                ? Resolve(compilation, doc.Root.Name) : null;
            sb.AppendLine("partial class " + type.Name + (baseType != null ? " : " + baseType : ""));
            sb.AppendLine("{");
            var seen = new HashSet<string>();
            foreach (var f in fields)
                if (!members.Contains(f.Name) && seen.Add(f.Name))
                    sb.AppendLine("    " + f.Modifier + " " + f.Type + " " + f.Name + ";");
            if (!members.Contains("InitializeComponent"))
                sb.AppendLine("    public void InitializeComponent() { }");
            var isApp = doc.Root.Name == XName.Get("Application", Presentation);
            if (isApp && !members.Contains("Main"))
            {
                sb.AppendLine("    [global::System.STAThread] static void Main(string[] args)");
                sb.AppendLine("    {");
                sb.AppendLine("        global::WinRT.ComWrappersSupport.InitializeComWrappers();");
                sb.AppendLine("        global::Microsoft.UI.Xaml.Application.Start(p =>");
                sb.AppendLine("        {");
                sb.AppendLine("            var context = new global::Microsoft.UI.Dispatching.DispatcherQueueSynchronizationContext(global::Microsoft.UI.Dispatching.DispatcherQueue.GetForCurrentThread());");
                sb.AppendLine("            global::System.Threading.SynchronizationContext.SetSynchronizationContext(context);");
                sb.AppendLine("            new " + type.Name + "();");
                sb.AppendLine("        });");
                sb.AppendLine("    }");
            }
            sb.AppendLine("}");
            if (ns != null) sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
