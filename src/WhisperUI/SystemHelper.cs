/*
 * Provides reflection and dictionary helpers. GetInstanceByName searches every loaded assembly for
 * the first UIElement type whose simple name matches exactly, and creates it with its
 * parameterless constructor; it returns null when no type matches. TryGetValue returns null unless
 * the dictionary, the key and the stored value all pass their checks.
 */
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace WhisperUI;

public static class SystemHelper
{
    public static UIElement GetInstanceByName(string name)
    {
        var baseType = typeof(UIElement);
        var result = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(p => baseType.IsAssignableFrom(p) && p.Name == name).FirstOrDefault();
        if (result != null)
        {
            // Stops in the debugger only when one is attached and the app is flagged as an Uno 5
            // app; otherwise creation goes ahead directly.
            if(System.Diagnostics.Debugger.IsAttached && AppGlobalSettings.IsUno5App)
            {
                System.Diagnostics.Debugger.Break();
            }
            return Activator.CreateInstance(result) as UIElement;
        }
        else
        {
            return null;
        }
    }
    public static string TryGetValue(this Dictionary<string, string> dic, string key)
    {
        if (dic != null && key.IsNotEmptyItems())
        {
            if (dic.ContainsKey(key))
            {
                var re = dic[key];
                if (re.IsNotEmptyItems())
                {
                    return re;
                }
            }
        }
        return null;
    }
    public static class ReflectionHelper
    {
        /// <summary>
        /// Returns C# source text, not compiled code, with one block per UserControl or Page
        /// subclass in the WhisperUI namespace of the executing assembly. For a type named
        /// ShellPage it emits: if (name == "ShellPage") { return new ShellPage(); }
        /// </summary>
        public static string GenerateControlInstantiationCode()
        {
            var types = Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => t.Namespace == "WhisperUI" &&
                            (t.IsSubclassOf(typeof(Microsoft.UI.Xaml.Controls.UserControl)) ||
                             t.IsSubclassOf(typeof(Microsoft.UI.Xaml.Controls.Page))));

            var sb = new StringBuilder();
            foreach (var type in types)
            {
                sb.AppendLine($"if (name == \"{type.Name}\")");
                sb.AppendLine("{");
                sb.AppendLine($"    return new {type.Name}();");
                sb.AppendLine("}");
            }

            return sb.ToString();
        }
    }
}
