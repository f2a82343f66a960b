using dalnefen.Toolkit14;
using Microsoft.Extensions.DependencyInjection;

namespace WhisperUI;

public class IOCProvider2 : IIOCProvider
{
    public IIoCContainer Container => IOC.Container;
}
