/*
 * Exposes the shared static IOC container through the provider interface.
 */
using dalnefen.Toolkit14;
using Microsoft.Extensions.DependencyInjection;

namespace WhisperUI;

public class IOCProvider : IIOCProvider
{
    public IIoCContainer Container => IOC.Container;
}
