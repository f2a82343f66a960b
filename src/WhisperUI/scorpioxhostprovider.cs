/*
 * Returns ConstantValues.DefaultCDN as the default host for the provider interface.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace WhisperUI;

public class scorpioxhostprovider : ISCORPIOXHostProvider
{
    public string DefaultCDN => ConstantValues.DefaultCDN;
}
