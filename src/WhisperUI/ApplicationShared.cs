/*
 * Chooses a display name and a settings group from the static AppGlobalSettings variant flags.
 * UpdateAppName runs a long chain of independent flag checks. Each check reads a feature flag by
 * key, passes the result through IfEmptyUse with a built-in literal, and the method returns the
 * resulting string. GetUserPageGroupAsync runs a similar chain that loads a named JSON settings
 * group through SettingsUIHelper, optionally disables a BuyPro item, and cleans the group. The two
 * methods share no state and can be called in any order. They resolve several true flags
 * differently: in the name chain the last true flag wins, while in the settings chain the first
 * flag whose load returns non-null wins.
 */
using dalnefen.Toolkit14;
using CliWrap;
using ComputeSharp;
using H.NotifyIcon;
using H.NotifyIcon.Interop;
using DORTAREL.Toolkit.Std;
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using WinUIEx;
namespace WhisperUI
{
    /// <summary>
    /// Declares no fields, so each call recomputes its result from the current AppGlobalSettings
    /// flags, and a flag that changes between calls changes what comes back.
    /// </summary>
    public static class ApplicationShared
    {
        /// <summary>
        /// Every block below is a plain if with no else or early return, so each true flag
        /// overwrites appname and the last one reached decides the result. If IsFaceFusionApp and
        /// IsLLaVAApp are both true, the LLaVA name is returned because its check comes later. Each
        /// candidate is wrapped in an interpolated string, and C# interpolation turns a null value
        /// into an empty string.
        /// </summary>
        public static string UpdateAppName()
        {
            // Starts as string.Empty, which is the value the IsEmptyItems test near the end sees
            // if no flag checked before it is set.
            var appname = string.Empty;

            // Same shape in every branch: GetFeatureFlag reads the given key, and the value goes
            // through IfEmptyUse together with the branch's own literal. Changing a literal
            // affects only that branch's alternative text, not the flag key it reads.
            if (AppGlobalSettings.IsFaceFusionApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("FaceFusionAppName").IfEmptyUse("AI Face Swap & Enhance")}";
            }
            if (AppGlobalSettings.IsAIPhotoVideoEnhancerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PhotoVideoEnhancerApp").IfEmptyUse("AI Photo & Video Enhancer")}";
            }
            if (AppGlobalSettings.IsAIPhotoVideoFaceChangerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PhotoVideoEnhancerApp").IfEmptyUse("AI Photo & Video FaceChanger")}";
            }
            // Checked after the enhancer and face-changer variants, so if one of those flags is
            // also true, this branch's name replaces theirs.
            if (AppGlobalSettings.IsFaceSwapStudioApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("FaceSwapStudioApp").IfEmptyUse("Face Swap Studio")}";
            }
            if (AppGlobalSettings.IsPhotoVideoColorizerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PhotoVideoColorizerApp").IfEmptyUse("AI Photo & Video Colorizer")}";
            }
            if (AppGlobalSettings.IsBatchPhotoColorizerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PhotoBatchColorizerApp").IfEmptyUse("AI Photo Batch Colorizer")}";
            }
            if (AppGlobalSettings.IsBatchPhotoFaceChangerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("BatchPhotoFaceChangerApp").IfEmptyUse("AI Batch Photo FaceChanger")}";
            }
            // Language-model, voice and video variants start here. A new variant's position in
            // this chain decides which name shows when its flag overlaps with another one.
            if (AppGlobalSettings.IsLLaVAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("LLaVAAppName").IfEmptyUse("AI Vision Assistant")}";
            }
            if (AppGlobalSettings.IsVoiceAssistantApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("VoiceAssistantAppName").IfEmptyUse("AI Voice GPT")}";
            }
            if (AppGlobalSettings.IsAIVoiceCloneApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVoiceCloneAppName").IfEmptyUse("AI Voice Clone")}";
            }
            if (AppGlobalSettings.IsVideoMakerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("VideoMakerAppName").IfEmptyUse("AI Video Maker - power by Open Sora Plan")}";
            }
            if (AppGlobalSettings.IsAIVideoCreatorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVideoCreatorAppName").IfEmptyUse("AI Video Creator")}";
            }
            if (AppGlobalSettings.IsAIVideoFrameRateEnhancherApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVideoFrameRateEnhancherAppName").IfEmptyUse("AI Video Frame Rate Enhancher")}";
            }
            if (AppGlobalSettings.IsVoiceMakerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVoiceMakerAppName").IfEmptyUse("AI Voice Maker")}";
            }
            if (AppGlobalSettings.IsFasterTTSApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("FasterTTSAppName").IfEmptyUse("Faster Text To Speech")}";
            }

            // Downloader and utility variants follow. Every assignment from here down can still
            // overwrite any name set by the media blocks above.
            if (AppGlobalSettings.IsDownloaderApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("XDownloaderAppName").IfEmptyUse("Aria2 UI, Torrent Downloader")}";
            }
            if (AppGlobalSettings.IsJustNotepadApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("JustNotepadAppName").IfEmptyUse("Just Notepad")}";
            }
            if (AppGlobalSettings.IsPasswordHello2App)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PasswordHelloAppName").IfEmptyUse("Password Hi")}";
            }
            if (AppGlobalSettings.IsPixelPioneerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PixelPioneerAppName").IfEmptyUse("AI Image Upscale & Restoration")}";
            }
            if (AppGlobalSettings.IsMegaZoomApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("MegaZoomAppName").IfEmptyUse("Mega Zoom - AI Upscaler")}";
            }
            if (AppGlobalSettings.IsAIVideoUpscalerApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVideoUpscalerAppName").IfEmptyUse("AI Video Upscaler")}";
            }
            // Tests the Forced variant of the photo-and-video upscaler flag. The settings method
            // further down tests the non-forced flag, so the two methods can react differently to
            // the same variant.
            if (AppGlobalSettings.IsAIPhotoVideoUpscalerAppForced)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVideoUpscalerAppName").IfEmptyUse("AI Photo & Video Upscaler")}";
            }
            if (AppGlobalSettings.IsPhotoMakerAIApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PhotoMakerAIAppName").IfEmptyUse("AI Persona Forge - Customizing Realistic Human Photos")}";
            }
            if (AppGlobalSettings.IsYouTubeNextApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("YouTubeNextAppName").IfEmptyUse("YouTube Next")}";
            }
            if (AppGlobalSettings.IsSoftDeckApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("YouTubeNextAppName").IfEmptyUse("Soft Deck")}";
            }
            if (AppGlobalSettings.IsConvertCaseApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("ConvertCaseAppName").IfEmptyUse("Convert Case")}";
            }
            // IsAIPhotoOpsApp is tested again further down with the same key and literal. So if it
            // is true together with a flag checked between the two tests, such as
            // IsStableDiffusionApp, the PhotoOps name still ends up in appname.
            if (AppGlobalSettings.IsAIPhotoOpsApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPhotoOpsAppName").IfEmptyUse("AI PhotoOps")}";
            }
            if (AppGlobalSettings.IsDownloadStationForSynologyApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("DownloadStationForSynologyAppName").IfEmptyUse("Download Station for Synology")}";
            }
            if (AppGlobalSettings.IsBase64DecodeEncodeApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("Base64DecodeEncodeAppName").IfEmptyUse("Base64 Decode & Encode")}";
            }
            if (AppGlobalSettings.IsMagnetIOApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("MagnetIOAppName").IfEmptyUse("MagnetIO")}";
            }
            if (AppGlobalSettings.IsStableDiffusionApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("StableDiffusionApp").IfEmptyUse("Stable Diffusion UI")}";
            }
            if (AppGlobalSettings.IsImagineItApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("ImagineItApp").IfEmptyUse("ImagineIt")}";
            }
            if (AppGlobalSettings.IsAITinyBananaApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AITinyBananaAppName").IfEmptyUse("AI Tiny Banana")}";
            }
            if (AppGlobalSettings.IsAIPhotoGeneratorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPhotoGeneratorAppName").IfEmptyUse("AI Photo Generator")}";
            }
            if (AppGlobalSettings.IsAIPhotoOpsApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPhotoOpsAppName").IfEmptyUse("AI PhotoOps")}";
            }
            if (AppGlobalSettings.IsSQLDatabaseExporterApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("SQLDatabaseExporterAppName").IfEmptyUse("SQL Database Exporter")}";
            }
            if (AppGlobalSettings.IsAISQLQueryBuilderApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AISQLQueryBuilderAppName").IfEmptyUse("AI SQL Query Builder")}";
            }
            if (AppGlobalSettings.IsSubtitleTranslatorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("SubtitleTranslatorAppName").IfEmptyUse("AI Subtitles Translator")}";
            }
            // Subtitle and transcription variants continue the pattern; as everywhere else, a true
            // flag here overrides any earlier match.
            if (AppGlobalSettings.IsSubtitleDownloaderApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("SDownloaderAppName").IfEmptyUse("Subtitles Downloader")}";
            }
            if (AppGlobalSettings.IsWhisperUIApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("WhisperUIAppName").IfEmptyUse("Whisper UI - AI Audio Transcribe")}";
            }
            if (AppGlobalSettings.IsTranscribeProApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("TranscribeProAppName").IfEmptyUse("TranscribePro")}";
            }
            if (AppGlobalSettings.IsPDFConverterApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PDFConverterAppName").IfEmptyUse("PDF Converters")}";
            }
            if (AppGlobalSettings.IsInstantMicToTextApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("InstantMicToTextAppName").IfEmptyUse("Instant Mic To Text")}";
            }
            // The video and music downloader branches read separate keys, YtDlpAppName and
            // YtDlpMusicAppName. The music check comes later, so it wins if both flags are set.
            if (AppGlobalSettings.IsYtDlpApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("YtDlpAppName").IfEmptyUse("UTube - Video Downloader")}";
            }

            if (AppGlobalSettings.IsYtDlpMusicApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("YtDlpMusicAppName").IfEmptyUse("UTube - Audio Music Downloader")}";
            }

            if (AppGlobalSettings.IsPodcastDLApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("PodcastDLAppName").IfEmptyUse("Podcast-DL UI")}";
            }

            // Conversion-studio variants for HEIC, audio and HEVC. Each reads its own key with its
            // own literal.
            if (AppGlobalSettings.IsHeicStudioApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("HeicStudioAppName").IfEmptyUse("HEIC Photo Studio")}";
            }
            if (AppGlobalSettings.IsAacStudioApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AacStudioAppName").IfEmptyUse("Audio Conversion Studio")}";
            }
            if (AppGlobalSettings.IsHevcStudioApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("HevcStudioAppName").IfEmptyUse("HEVC Conversion Studio")}";
            }

            // IsAIOCRApp, IsAIImageQnAApp and IsAIFFmpegApp are evaluated here and again below the
            // package-name fallback, with identical keys and literals. The later evaluation is the
            // one that settles the name when another flag set in between is also true.
            if (AppGlobalSettings.IsAIFormatConverterApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIFormatConverterAppName").IfEmptyUse("AI Format Converter")}";
            }
            if (AppGlobalSettings.IsAIOCRApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIOCRAppName").IfEmptyUse("AI OCR")}";
            }
            if (AppGlobalSettings.IsAIImageQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIImageQnAAppName").IfEmptyUse("AI Image Q&A")}";
            }

            if (AppGlobalSettings.IsAIFFmpegApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIFFmpegAppName").IfEmptyUse("AI FFmpeg")}";
            }
            if (AppGlobalSettings.IsAIMediaToolkitApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIMediaToolkitAppName").IfEmptyUse("AI Media Toolkit")}";
            }

            // Shell-related variants. IsAITerminal has no App suffix, unlike the surrounding
            // flags, but is used the same way.
            if (AppGlobalSettings.IsAIPowerShellApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPowerShellAppName").IfEmptyUse("AI PowerShell")}";
            }
            if (AppGlobalSettings.IsAITerminal)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AITerminalAppName").IfEmptyUse("AI Terminal")}";
            }
            if (AppGlobalSettings.IsAISSHApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AISSHAppName").IfEmptyUse("AI SSH")}";
            }

            if (AppGlobalSettings.IsTSQLFormatterApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("TSQLFormatterAppName").IfEmptyUse("T-SQL Formatter")}";
            }
            if (AppGlobalSettings.IsAIAskTubeApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIAskTubeAppName").IfEmptyUse("AI Ask Tube")}";
            }

            if (AppGlobalSettings.IsAIPDFQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPDFQnAAppName").IfEmptyUse("AI PDF Q&A")}";
            }
            if (AppGlobalSettings.IsEmailExporterApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("EmailExporterAppName").IfEmptyUse("Email Exporter")}";
            }
            if (AppGlobalSettings.IsAITextTranslatorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AITextTranslatorAppName").IfEmptyUse("AI Text Translator")}";
            }
            if (AppGlobalSettings.IsAIPDFGeneratorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPDFGeneratorAppName").IfEmptyUse("AI PDF Generator")}";
            }

            // Document generator variants for DOCX, XLSX and PPTX. Each reads its own key, so a
            // flag value for one does not rename the others.
            if (AppGlobalSettings.IsAIDOCXGeneratorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIDOCXGeneratorAppName").IfEmptyUse("AI DOCX Generator")}";
            }
            if (AppGlobalSettings.IsAIXLSXGeneratorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIXLSXGeneratorAppName").IfEmptyUse("AI XLSX Generator")}";
            }
            if (AppGlobalSettings.IsAIPPTXGeneratorApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPPTXGeneratorAppName").IfEmptyUse("AI PPTX Generator")}";
            }

            // Small utility variants follow. Their literals are used unchanged when IfEmptyUse
            // passes them through.
            if (AppGlobalSettings.IsAICurrencyApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AICurrencyAppName").IfEmptyUse("Currency 11")}";
            }
            if (AppGlobalSettings.IsAICocktailsEssentialsApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AICocktailsEssentialsAppName").IfEmptyUse("AI Cocktails Essentials")}";
            }

            if (AppGlobalSettings.IsUTCNowApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("UTCNowAppName").IfEmptyUse("UTC Now")}";
            }
            if (AppGlobalSettings.IsAssistantMaxApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AssistantMaxAppName").IfEmptyUse("Assistant Max")}";
            }
            if (AppGlobalSettings.IsImageConversionStudioApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("ImageConversionStudioAppName").IfEmptyUse("Image Conversion Studio")}";
            }
            // The XChatGPT key and its literal are the same string; this branch otherwise works
            // like the others.
            if (AppGlobalSettings.IsChatGPTApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("XChatGPT").IfEmptyUse("XChatGPT")}";
            }
            if (AppGlobalSettings.IsLLAMA2App)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("LLAMA2AppName").IfEmptyUse("Llama 2 Chat")}";
            }
            // The extra parentheses around the literal are only grouping and do not change the
            // value passed to IfEmptyUse.
            if (AppGlobalSettings.IsIntelliAIChatApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("IntelliAIChatAppName").IfEmptyUse(("IntelliAI Chat"))}";
            }
            // The only branch that picks between two keys. When IsUno5App is also true, it reads
            // LLAMA3Uno5AppName with the IntelliAI Chat literal; otherwise it reads LLAMA3AppName
            // with the Llama 3 8B literal.
            if (AppGlobalSettings.IsLLAMA3App)
            {
                if (AppGlobalSettings.IsUno5App)
                {
                    appname = $"{extensionfeatureflag.GetFeatureFlag("LLAMA3Uno5AppName").IfEmptyUse(("IntelliAI Chat"))}";
                }
                else appname = $"{extensionfeatureflag.GetFeatureFlag("LLAMA3AppName").IfEmptyUse("Llama 3 8B Chat")}";

            }
            if (AppGlobalSettings.IsPhi3MiniApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("Phi3AppName").IfEmptyUse("Phi-3 Mini 3.8B Chat")}";
            }
            if (AppGlobalSettings.IsAzureOpenAIChatApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AzureOpenAIAppName").IfEmptyUse("Azure OpenAI Chat")}";
            }
            if (AppGlobalSettings.IsCodeLlamaApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("CodeLlamaAppName").IfEmptyUse("Code Llama")}";
            }
            // Mistral and Gemma branches also wrap their literals in redundant parentheses; the
            // value is unaffected.
            if (AppGlobalSettings.IsMistral7BApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("Mistral7BAppName").IfEmptyUse(("Mistral 7B Chat"))}";
            }
            if (AppGlobalSettings.IsGemma7BChatApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("Gemma7BAppName").IfEmptyUse(("GemAI Chat"))}";
            }

            // The alternative literal depends on IsUno5App: "Translator LLM" when it is true,
            // "Translator GPT" otherwise. The flag key is TranslatorGPTAppName in both cases.
            if (AppGlobalSettings.IsTranslatorGPTApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("TranslatorGPTAppName").IfEmptyUse(AppGlobalSettings.IsUno5App ? "Translator LLM" : "Translator GPT")}";
            }
            if (AppGlobalSettings.IsTranslateProApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("TranslatePro").IfEmptyUse("TranslatePro")}";
            }


            // The last two checks before the fallback. They cover the speech studio variants and
            // read keys LocoTTS and FasterSpeechStudio.
            if (AppGlobalSettings.IsTTSApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("LocoTTS").IfEmptyUse("Text to Speech Studio")}";
            }
            if (AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("FasterSpeechStudio").IfEmptyUse("Faster AI Speech Studio")}";
            }
            // Runs after every check above it. If none of them produced a name, appname is still
            // the string.Empty it started as, and the IsEmptyItems result decides whether
            // AppInfo.PackageDisplayName is used instead. This value is assigned directly, not
            // through an interpolated string.
            if (appname.IsEmptyItems() == true)
            {
                appname = AppInfo.PackageDisplayName;
            }
            // Every check from here down runs after the fallback, so a true flag here replaces
            // even the package display name. Moving a check above or below the fallback changes
            // which name wins when no earlier flag is set.
            if (AppGlobalSettings.IsFasterWhisperApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("FasterWhisperAppName").IfEmptyUse("Faster Whisper")}";
            }
            if (AppGlobalSettings.IsFastTranscribeApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("FasterWhisperAppName").IfEmptyUse("FastTranscribe")}";
            }
            // Evaluated a second time here, after the fallback, with the same key and literal as
            // its earlier check. With IsAIOCRApp and a flag checked between the two tests both
            // true, the OCR name is the one kept.
            if (AppGlobalSettings.IsAIOCRApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIOCRAppName").IfEmptyUse("AI OCR")}";
            }
            if (AppGlobalSettings.IsAIImageQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIImageQnAAppName").IfEmptyUse("AI Image Q&A")}";
            }
            if (AppGlobalSettings.IsAIFFmpegApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIFFmpegAppName").IfEmptyUse("AI FFmpeg")}";
            }
            if (AppGlobalSettings.IsAIAskTubeApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIAskTubeAppName").IfEmptyUse("AI Ask Tube")}";
            }

            if (AppGlobalSettings.IsAIPDFQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPDFQnAAppName").IfEmptyUse("AI PDF Q&A")}";
            }

            // The document Q&A variants for DOCX, XLSX and PPTX appear only after the fallback. So
            // when one of them is true, the package display name never survives.
            if (AppGlobalSettings.IsAIDOCXQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIDOCXQnAAppName").IfEmptyUse("AI DOCX Q&A")}";
            }
            if (AppGlobalSettings.IsAIXLSXQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIXLSXQnAAppName").IfEmptyUse("AI XLSX Q&A")}";
            }
            if (AppGlobalSettings.IsAIPPTXQnAApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIPPTXQnAAppName").IfEmptyUse("AI PPTX Q&A")}";
            }
            // The last check in the chain. When IsAIVoiceTypingApp is true, its name wins over
            // every other flag.
            if (AppGlobalSettings.IsAIVoiceTypingApp)
            {
                appname = $"{extensionfeatureflag.GetFeatureFlag("AIVoiceTypingAppName").IfEmptyUse("AI Voice Typing")}";
            }

            // Returns the last assignment made: a flag-derived name if any check matched,
            // otherwise whatever the fallback step produced.
            return appname;
        }
        /// <summary>
        /// Loads the settings group for the active variant. Every check is guarded by group ==
        /// null, so the first true flag whose GetByNameAsync returns non-null wins and later loads
        /// are skipped. A flag whose load returns null lets the chain keep trying later files. The
        /// method returns null when no flag matched or every attempted load returned null.
        /// </summary>
        public static async Task<SetttingsGroup?> GetUserPageGroupAsync()
        {
            // The null start lets the first true flag's load run. Each later check uses the same
            // variable to see whether an earlier load already produced a group.
            SetttingsGroup? group = null;

            // Checked first, so when IsChatVideoApp is true together with another flag,
            // vidqasettings.json is tried before any other file.
            if (group == null && AppGlobalSettings.IsChatVideoApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("vidqasettings.json");
            }
            if (group == null && AppGlobalSettings.IsChatGPTApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("gptsettings.json");
            }
            if (group == null && AppGlobalSettings.IsImagineItApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("imagineitsettings.json");
            }
            if (group == null && AppGlobalSettings.IsStableDiffusionApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("sd2v2settings.json");
            }
            // The batch colorizer is checked before the single photo-and-video colorizer. If both
            // flags are true and ff5bcsettings.json loads, ff5csettings.json is never read.
            if (group == null && AppGlobalSettings.IsBatchPhotoColorizerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("ff5bcsettings.json");
            }
            if (group == null && AppGlobalSettings.IsBatchPhotoFaceChangerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("facechangerbatchsettings.json");
            }
            if (group == null && AppGlobalSettings.IsPhotoVideoColorizerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("ff5csettings.json");
            }
            if (group == null && AppGlobalSettings.IsJustNotepadApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("npsettings.json");
            }
            if (group == null && AppGlobalSettings.IsAIPhotoVideoEnhancerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("ff5esettings.json");
            }
            if (group == null && AppGlobalSettings.IsAIPhotoVideoFaceChangerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("facechangersettings.json");
            }
            // Uses the same facechangersettings.json as the face-changer variant checked just
            // above. If that variant already loaded the file, this check is skipped by the null
            // guard.
            if (group == null && AppGlobalSettings.IsFaceSwapStudioApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("facechangersettings.json");
            }
            // The face fusion variant is checked after the enhancer and face-changer variants, the
            // reverse of the name chain. So with overlapping flags, the name and the settings file
            // can come from different variants.
            if (group == null && AppGlobalSettings.IsFaceFusionApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("ff5settings.json");
            }
            if (group == null && AppGlobalSettings.IsYtDlpApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("dlpsettings.json");
            }
            // If smsmacossettings.json returns null for this flag, a later check for the same flag
            // tries heicsettings.json.
            if (group == null && AppGlobalSettings.IsScorpioMediaServerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("smsmacossettings.json");
            }
            if (group == null && AppGlobalSettings.IsDownloaderApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("dlsettings.json");
            }

                // The unusual indentation has no effect; this check follows the same null guard as
                // the others.
                if (group == null && AppGlobalSettings.IsYtDlpMusicApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("dlpmsettings.json");
            }
            // Shares dlpmsettings.json with the music downloader variant checked just above.
            if (group == null && AppGlobalSettings.IsYouTubeNextApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("dlpmsettings.json");
            }
            if (group == null && AppGlobalSettings.IsPodcastDLApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("pdlsettings.json");
            }

            if (group == null && AppGlobalSettings.IsPixelPioneerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("is2settings.json");
            }
            if (group == null && AppGlobalSettings.IsSubtitleDownloaderApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("dlssettings.json");
            }

            if (group == null && AppGlobalSettings.IsTTSApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("ttssettings.json");
            }
            if (group == null && AppGlobalSettings.IsFasterSpeechStudioApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("tts2settings.json");
            }

            if (group == null && AppGlobalSettings.IsHeicStudioApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("heicsettings.json");
            }
            if (group == null && AppGlobalSettings.IsAacStudioApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("aacsettings.json");
            }
            if (group == null && AppGlobalSettings.IsImageConversionStudioApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("imageconversionsettings.json");
            }
            if (group == null && AppGlobalSettings.IsHevcStudioApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("hevc2settings.json");
            }
            // Whisper UI and TranscribePro each load their own settings file. If both flags are
            // true, Whisper UI is tried first.
            if (group == null && AppGlobalSettings.IsWhisperUIApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("whisperui3settings.json");
            }
            if (group == null && AppGlobalSettings.IsTranscribeProApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("transcribeprosettings.json");
            }
            if (group == null && AppGlobalSettings.IsPDFConverterApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("spdfsettings.json");
            }
            // The media probe variant reuses heicsettings.json, the same file as the HEIC studio
            // variant.
            if (group == null && AppGlobalSettings.IsMediaInfoProbeApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("heicsettings.json");
            }
            if (group == null && AppGlobalSettings.IsScorpioMediaServerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("heicsettings.json");
            }
            if (group == null && AppGlobalSettings.IsChatPDFApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("cpdfsettings.json");
            }
            if (group == null && AppGlobalSettings.IsVectorsAPIApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("vectorapisettings.json");
            }
            if (group == null && AppGlobalSettings.IsFRPCUIApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("frpsettings.json");
            }
            if (group == null && AppGlobalSettings.IsPhotoMakerAIApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("pmsettings.json");
            }
            // The only branch that does more than load. NativeResource.ReplaceNativeLibrary
            // receives the group right after loading and before the licence step and cleanup
            // below. It is called whenever this flag is true and no earlier group was found,
            // whatever the load returned.
            if (group == null && AppGlobalSettings.IsTranslateProApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("translator3v3macossettings.json");
                NativeResource.ReplaceNativeLibrary(group);
            }
            // Tests the non-forced upscaler flag, which differs from the Forced flag read by the
            // name chain.
            if (group == null && AppGlobalSettings.IsAIPhotoVideoUpscalerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("photovideoupscalersettings.json");
            }
            if (group == null && AppGlobalSettings.IsAIVideoUpscalerApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("aivsettings.json");
            }
            if (group == null && AppGlobalSettings.IsAIFormatConverterApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("aiformatconvertersettings.json");
            }
            if (group == null && AppGlobalSettings.IsAIOCRApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("aiocrsettings.json");
            }

            // Utility variants at the end of the chain. They are reached only if every earlier
            // true flag's load returned null or no earlier flag was set.
            if (group == null && AppGlobalSettings.IsAICurrencyApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("aicurrencysettings.json");
            }
            if (group == null && AppGlobalSettings.IsAICocktailsEssentialsApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("aicocktailsessentialssettings.json");
            }

            if (group == null && AppGlobalSettings.IsUTCNowApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("utcnowsettings.json");
            }

            if (group == null && AppGlobalSettings.IsBase64DecodeEncodeApp)
            {
                group = await SettingsUIHelper.GetByNameAsync("base64encodedsettings.json");
            }

            // Pauses an attached debugger when no group was found. Without a debugger, the method
            // carries on and returns null.
            if (group is null && Debugger.IsAttached) Debugger.Break();
            // The licence step runs on every path, but changes something only when a BuyPro item
            // is present.
            if (AppGlobalSettings.IsLicenseActive)
            {
                // Searches only the first entry of Settings for an item whose Key is BuyPro, then
                // takes its Extension.iOS part. Each ?. stops the walk and leaves payitem null if
                // the group, the first setting, its items, the matching item, Extension or iOS is
                // missing. A BuyPro item in any later settings entry is not found.
                var payitem = group?.Settings?.FirstOrDefault()?.Items?.FirstOrDefault(c => c.Key == "BuyPro")?.Extension?.iOS;
                if (payitem != null)
                {
                    // Enabled takes a string, and false.ToString() gives "False".
                    payitem.Enabled = false.ToString();
                }
            }
            // Runs after the licence step, so the disabled BuyPro item is already in place when
            // the group is handed over. It is called on every path, including when group is null.
            SettingsUIHelper.CleanGroupInApp(group);
            // Returns the cleaned group, or null when no flag matched or every attempted load
            // returned null.
            return group;
        }
    }
}
