/*
 * Supplies one instance of every runtime config handler. Without a debugger it always returns the
 * fixed 26-entry list. With a debugger attached it instead finds handlers by reflection and
 * renders their sorted type names as the source text of the fixed list. If that text differs from
 * the hard-coded literal, it breaks into the debugger so the list can be updated. The reflected
 * array is then returned either way.
 */
using System.Diagnostics;
using dalnefen.Toolkit14;

namespace WhisperUI;
public static class RuntimeConfigHandlerShared
{
	public static IRuntimeConfigHandler[] GetAllHandlers()
	{
		IRuntimeConfigHandler[] array;
		if (Debugger.IsAttached)
		{
			try
			{
				// Reflection finds every handler type present when the app runs. This is how a
				// newly added handler is detected even before it is added to the fixed list below.
				array = System.Linq.Enumerable.ToArray(ReflectiveEnumerator.CreateEnumerableOfTypeInstance<IRuntimeConfigHandler>());
				string[] messages = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(array, (IRuntimeConfigHandler c) => c.GetType().Name));
				// Names are sorted with the default string comparer and joined with ',' and no
				// spaces. The literal below must use the same order and spacing, or the comparison
				// fails even when the sets match.
				string text = string.Join(',', System.Linq.Enumerable.Select(System.Linq.Enumerable.OrderBy(messages, (string c) => c), (string c) => "new " + c + "()"));
				string text2 = "return new[] { (IRuntimeConfigHandler)" + text + " };";
				if (text2 != "return new[] { (IRuntimeConfigHandler)new ALLDEBRIDRuntimeConfigHandler(),new AppREALDEBRIDRuntimeConfigHandler(),new ARIA2RuntimeConfigHandler(),new ASPNETRuntimeConfigHandler(),new DebridServiceSettingsRuntimeConfigHandler(),new DynamicRuntimeConfigHandler(),new EXTDOCRuntimeConfigHandler(),new FTPRuntimeConfigHandler(),new IPTVRuntimeConfigHandler(),new JackettRuntimeConfigHandler(),new KeyVaultRuntimeConfigHandler(),new NFSRuntimeConfigHandler(),new ONEDRIVEBRuntimeConfigHandler(),new ONEDRIVERuntimeConfigHandler(),new PODCASTSRuntimeConfigHandler(),new PremiumizeRuntimeConfigHandler(),new RADARRRuntimeConfigHandler(),new REALDEBRIDRuntimeConfigHandler(),new SFTPRuntimeConfigHandler(),new SMB2RuntimeConfigHandler(),new SMBCIFSRuntimeConfigHandler(),new SONARRRuntimeConfigHandler(),new SPFSRuntimeConfigHandler(),new SPMSRuntimeConfigHandler(),new SynologyRuntimeConfigHandler(),new WebDAVRuntimeConfigHandler() };" && Debugger.IsAttached)
				{
					Debugger.Break();
				}
				// While debugging, the reflected set is returned even if it differs from the fixed
				// list.
				return array;
			}
			catch (Exception)
			{
			}
		}
		// This list is used when no debugger is attached, or when reflection throws, since the
		// empty catch falls through to here. Its entries must match the literal above, name for
		// name and in the same order.
		return new IRuntimeConfigHandler[26]
		{
			new ALLDEBRIDRuntimeConfigHandler(),
			new AppREALDEBRIDRuntimeConfigHandler(),
			new ARIA2RuntimeConfigHandler(),
			new ASPNETRuntimeConfigHandler(),
			new DebridServiceSettingsRuntimeConfigHandler(),
			new DynamicRuntimeConfigHandler(),
			new EXTDOCRuntimeConfigHandler(),
			new FTPRuntimeConfigHandler(),
			new IPTVRuntimeConfigHandler(),
			new JackettRuntimeConfigHandler(),
			new KeyVaultRuntimeConfigHandler(),
			new NFSRuntimeConfigHandler(),
			new ONEDRIVEBRuntimeConfigHandler(),
			new ONEDRIVERuntimeConfigHandler(),
			new PODCASTSRuntimeConfigHandler(),
			new PremiumizeRuntimeConfigHandler(),
			new RADARRRuntimeConfigHandler(),
			new REALDEBRIDRuntimeConfigHandler(),
			new SFTPRuntimeConfigHandler(),
			new SMB2RuntimeConfigHandler(),
			new SMBCIFSRuntimeConfigHandler(),
			new SONARRRuntimeConfigHandler(),
			new SPFSRuntimeConfigHandler(),
			new SPMSRuntimeConfigHandler(),
			new SynologyRuntimeConfigHandler(),
			new WebDAVRuntimeConfigHandler()
		};
	}
}
