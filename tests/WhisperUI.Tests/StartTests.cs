using dalnefen.Toolkit14;
using WhisperUI.HttpStartServers;
using WhisperUI.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WhisperUI.Tests;

/// <summary>What App's constructor sets up before the window opens: the app chosen by AppDebuggingIdentity and IOC's registrations for it.</summary>
public class StartTests
{
    [Fact]
    public void IOC_Initialize_RegistersTheChosenAppsServices()
    {
        // Set before Initialize, which registers services for this identity.
        AppGlobalSettings.AppDebuggingIdentity = "AIPDFQnA";
        IOC.Initialize();

        Assert.Equal("AIPDFQnA", AppInfo.PackageFamilyName);
        Assert.True(AppGlobalSettings.IsAIPDFQnAApp);
        Assert.False(AppGlobalSettings.IsWhisperUIApp);
        Assert.IsType<AIPDFQnAService>(IOC.Container.GetInstance<IAIPDFQnAService>());
        Assert.IsType<ChatbotService>(IOC.Container.GetInstance<IChatbotService>());
        Assert.IsType<NoOpHttpStartServer>(IOC.Container.GetInstance<IHttpStartServer>());
        // ICustomEvent must be a single shared instance.
        Assert.Same(IOC.Container.GetInstance<ICustomEvent>(), IOC.Container.GetInstance<ICustomEvent>());

        // Settings went to the in-process store after WinRT's ApplicationData failed; the host survives its clean-up.
        GC.Collect();
        // Waiting for finalizers makes any pending clean-up run before the setting is read back.
        GC.WaitForPendingFinalizers();
        Assert.Equal("AIPDFQnA", AppGlobalSettings.AppDebuggingIdentity);
    }
}
