/*
 * A settings facade in which each property reads and writes through IPersistSettings, using its
 * own name as the key. Nothing is cached, so every get reads the file again, and booleans and
 * ports are kept as strings. Defaults are plain literals, except the TCPIP and HTTP settings,
 * which fall back to a SCORPIOX_ environment variable and then a literal, evaluated only when no
 * file exists.
 */
using System;
using System.Collections;
using System.Linq;

using dalnefen.Toolkit14;

using SCORPIOXINC.Toolkit;

namespace WhisperUI
{
    public class SMSAppSettings : ISMSAppSettings
    {
        public string RuntimeConfigID { get => IPersistSettings.Get(nameof(RuntimeConfigID), string.Empty); set => IPersistSettings.Set(nameof(RuntimeConfigID), value); }

        /// <summary>
        /// The default is true.ToString(), which is "True", so callers compare the text form.
        /// </summary>
        public string SendLog { get => IPersistSettings.Get(nameof(SendLog), true.ToString()); set => IPersistSettings.Set(nameof(SendLog), value); }


        public string AutoStart { get => IPersistSettings.Get(nameof(AutoStart), false.ToString()); set => IPersistSettings.Set(nameof(AutoStart), value); }


        public string FRPCServerIP { get => IPersistSettings.Get(nameof(FRPCServerIP), string.Empty); set => IPersistSettings.Set(nameof(FRPCServerIP), value); }
        public string FRPCServerPort { get => IPersistSettings.Get(nameof(FRPCServerPort), "7000"); set => IPersistSettings.Set(nameof(FRPCServerPort), value); }

        public string FRPCLocalIP { get => IPersistSettings.Get(nameof(FRPCLocalIP), "127.0.0.1"); set => IPersistSettings.Set(nameof(FRPCLocalIP), value); }
        public string FRPCLocalPort { get => IPersistSettings.Get(nameof(FRPCLocalPort), "9989"); set => IPersistSettings.Set(nameof(FRPCLocalPort), value); }
        public string FRPCRemotePort { get => IPersistSettings.Get(nameof(FRPCRemotePort), "80"); set => IPersistSettings.Set(nameof(FRPCRemotePort), value); }

        public string UserIDTracker { get => IPersistSettings.Get(nameof(UserIDTracker), string.Empty); set => IPersistSettings.Set(nameof(UserIDTracker), value); }

        public string DeviceCode { get => IPersistSettings.Get(nameof(DeviceCode), string.Empty); set => IPersistSettings.Set(nameof(DeviceCode), value); }


        public string UserID { get => IPersistSettings.Get(nameof(UserID), string.Empty); set => IPersistSettings.Set(nameof(UserID), value); }
        public string ProfileID { get => IPersistSettings.Get(nameof(ProfileID), string.Empty); set => IPersistSettings.Set(nameof(ProfileID), value); }

        /// <summary>
        /// An example with no TCPIPPort file: ENV looks up SCORPIOX_TCPIPPORT, and IfEmptyUse
        /// supplies "3320" as the alternative.
        /// </summary>
        public string TCPIPBasePath { get => IPersistSettings.Get(nameof(TCPIPBasePath), () => ENV(nameof(TCPIPBasePath)).IfEmptyUse(string.Empty)); set => IPersistSettings.Set(nameof(TCPIPBasePath), value); }

        public string TCPIPPort { get => IPersistSettings.Get(nameof(TCPIPPort), () => ENV(nameof(TCPIPPort)).IfEmptyUse("3320")); set => IPersistSettings.Set(nameof(TCPIPPort), value); }

        public string TCPIPIP { get => IPersistSettings.Get(nameof(TCPIPIP), () => ENV(nameof(TCPIPIP)).IfEmptyUse("0.0.0.0")); set => IPersistSettings.Set(nameof(TCPIPIP), value); }

        public string HTTPBasePath { get => IPersistSettings.Get(nameof(HTTPBasePath), () => ENV(nameof(HTTPBasePath)).IfEmptyUse(string.Empty)); set => IPersistSettings.Set(nameof(HTTPBasePath), value); }

        public string HTTPPort { get => IPersistSettings.Get(nameof(HTTPPort), () => ENV(nameof(HTTPPort)).IfEmptyUse("3321")); set => IPersistSettings.Set(nameof(HTTPPort), value); }

        public string HTTPIP { get => IPersistSettings.Get(nameof(HTTPIP), () => ENV(nameof(HTTPIP)).IfEmptyUse("0.0.0.0")); set => IPersistSettings.Set(nameof(HTTPIP), value); }
        public System.Collections.Generic.Dictionary<string, string> HTTPPaths
        {
            // The "is var" patterns always match, so this reduces to two cases. If the stored
            // dictionary passes IsEmptyItems, the getter builds a dictionary from
            // SCORPIOX_HTTPPaths_ environment variables, keeping the first tuple per key.
            // Otherwise it returns the stored one. In the first case, both dictionaries are passed
            // as JSON to Console.WriteLine through F.
            get =>
            IPersistSettings.StartWith("HTTPPaths") is var get && get.IsEmptyItems() ? get.ToJSONString(true).F(Console.WriteLine) is var _ && GetEnvInCaseInsensitiveStartsWith("SCORPIOX_HTTPPaths_").DistinctBy(c => c.Item1).ToDictionary(c => c.Item1, c => c.Item2).F(c => c.ToJSONString(true).F(Console.WriteLine)) is var valuess ? valuess : get : get;
        }

        /// <summary>
        /// Prefixes the uppercased name with "SCORPIOX_", for example HTTPPort becomes
        /// "SCORPIOX_HTTPPORT", and hands it to GetEnvInCaseInsensitive through Let.
        /// </summary>
        private static string ENV(string name) =>
            $"SCORPIOX_{name.ToUpper()}".Let(GetEnvInCaseInsensitive);


        /// <summary>
        /// Scans the Machine, then User, then Process scopes and yields one tuple per match in each
        /// scope, so HTTPPaths' DistinctBy keeps the Machine value when several scopes hold the
        /// same key. The key is the text after the last underscore: "SCORPIOX_HTTPPaths_My_Films"
        /// gives "Films".
        /// </summary>
        private static IEnumerable<(string, string)> GetEnvInCaseInsensitiveStartsWith(string name)
        {
            var lowerName = name.ToLower();
            foreach (var target in new[] { EnvironmentVariableTarget.Machine, EnvironmentVariableTarget.User, EnvironmentVariableTarget.Process })
            {
                var vars = Environment.GetEnvironmentVariables(target);
                var caseInsensitiveVars = new System.Collections.Generic.Dictionary<string, string>();
                foreach (var key in vars.Keys)
                {
                    // Names differing only by case collapse to the last one seen in this scope.
                    caseInsensitiveVars[key.ToString().ToLower()] = key.ToString();
                }

                foreach (var data in caseInsensitiveVars.Where(c => c.Key.StartsWith(lowerName)))
                    yield return (data.Value.Split('_').Last().Trim('_'), vars[data.Value] as string);
            }
        }
        /// <summary>
        /// Uses the same scope order and returns the first match, so Machine beats User, which
        /// beats Process. Returns null when no scope has the name.
        /// </summary>
        private static string GetEnvInCaseInsensitive(string name)
        {
            var lowerName = name.ToLower();
            foreach (var target in new[] { EnvironmentVariableTarget.Machine, EnvironmentVariableTarget.User, EnvironmentVariableTarget.Process })
            {
                var vars = Environment.GetEnvironmentVariables(target);
                var caseInsensitiveVars = new System.Collections.Generic.Dictionary<string, string>();
                foreach (var key in vars.Keys)
                {
                    caseInsensitiveVars[key.ToString().ToLower()] = key.ToString();
                }

                if (caseInsensitiveVars.TryGetValue(lowerName, out var exactKey))
                {
                    return vars[exactKey] as string;
                }
            }
            return null;
        }

    }
}
