/*
 * Holds a PowerShell script as a deck item and runs it when the item is executed. LoadAsync fills
 * Title, PressedScript and Id from a JSON object and keeps that object as the payload, while
 * SaveAsync writes the same three keys back out together with the location and plugin. The
 * constructor registers callbacks so that changes to the Title and PressedScript dependency
 * properties raise PropertyChanged. ExecuteAsync launches powershell with the script and captures
 * its output.
 */
using CliWrap;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.MemoryMappedFiles;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using WinRT;
namespace WhisperUI
{
    [DisplayName("Powershell")]
    [SoftDeckCategory("System")]
    public sealed partial class SoftDeckPluginPowershellControl : UserControl, ISoftDeckPluginItemExecuter, ISoftDeckPluginItemSaver, ISoftDeckPluginItem, INotifyPropertyChanged, ISoftDeckPluginItemLoader
    {
        /// <summary>
        /// Set only by LoadAsync with a non-null object, so GetPayload returns null until a load
        /// succeeds.
        /// </summary>
        JObject _payload;
        public string Id { get; set; }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(SoftDeckPluginPowershellControl), null);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(object), typeof(SoftDeckPluginPowershellControl), null);
        public object Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        public static readonly DependencyProperty PressedScriptProperty =
            DependencyProperty.Register(nameof(PressedScript), typeof(string), typeof(SoftDeckPluginPowershellControl), null);
        public string PressedScript { get => (string)GetValue(PressedScriptProperty); set => SetValue(PressedScriptProperty, value); }
        public event PropertyChangedEventHandler PropertyChanged;
        public SoftDeckPluginPowershellControl()
        {
            InitializeComponent();
            // These callbacks pass dependency property changes on as INotifyPropertyChanged
            // events; Source has no callback, so setting it raises no event.
            RegisterPropertyChangedCallback(TitleProperty, (a, b) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title))));
            RegisterPropertyChangedCallback(PressedScriptProperty, (a, b) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PressedScript))));
        }
        public async Task ExecuteAsync()
        {
            // The script runs only when IsNotEmptyItems holds for PressedScript; otherwise the
            // method finishes without starting a process.
            if (PressedScript.IsNotEmptyItems())
            {
                StringBuilder stdOutBuffer = new StringBuilder();
                StringBuilder stdErrBuffer = new StringBuilder();

                string idstr = Guid.NewGuid().ToString().GetStringStableHashCode().ToString();

                var list = new List<string>();
                // The script is passed as a single argument after -Command, and CliWrap escapes
                // list arguments, so spaces inside the script stay within that one argument.
                list.Add("-Command");
                list.Add($"{PressedScript}");

                try
                {
                    // With validation set to None, a nonzero exit code does not throw; stdout and
                    // stderr are decoded as UTF-8 into the two buffers.
                    var result = await Cli.Wrap("powershell").WithArguments(list)
                    .WithStandardOutputPipe(PipeTarget.ToStringBuilder(stdOutBuffer, Encoding.UTF8))
                    .WithStandardErrorPipe(PipeTarget.ToStringBuilder(stdErrBuffer, Encoding.UTF8))
                    .WithValidation(CliWrap.CommandResultValidation.None)
                   .ExecuteAsync();
                }
                catch (TaskCanceledException)
                {
                }
                catch (OperationCanceledException)
                {
                }
                // The buffers are read after the process ends, or after a swallowed cancellation,
                // in which case they hold whatever output had arrived by then.
                string stdout = stdOutBuffer.ToString();
                string stderr = stdErrBuffer.ToString();

                // The output and error text become the result and error fields of a JSON object,
                // prefixed with an instruction sentence.
                string functionResult = "provide response base on the execution result (don't make another functioncall in the answer, and don't mention this in your response): " + new
                {
                    result = stdout,
                    error = stderr
                }.ToJSONString();
            }


        }
        public async Task<string> SaveAsync(SoftDeckLocation location, SoftDeckPluginItem plugin)
        {
            // The keys match the names LoadAsync reads, so an Id, Title and PressedScript saved
            // here load back into the same properties.
            return
        new
        {
            Id = this.Id,
            Title = this.Title,
            PressedScript = this.PressedScript,
            Location = location,
            Plugin = plugin
        }
        .ToJSONString(true);
        }

        public async Task LoadAsync(JObject json, SoftDeckPluginItemHandler handler)
        {
            // A null object leaves the properties and the stored payload unchanged.
            if (json != null)
            {
                _payload = json;
                var script = json.GetStringValue("PressedScript");
                var title = json.GetStringValue("Title");
                var id = json.GetStringValue("Id");

                Title = title;
                // The title is also handed to the handler's text callback, if one is set.
                handler.SetupTextCallback?.Invoke(title);
                PressedScript = script;
                Id = id;
            }
        }

        public JObject GetPayload() => _payload;
    }
}
