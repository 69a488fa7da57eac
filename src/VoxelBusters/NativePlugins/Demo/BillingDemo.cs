/*
 * Billing demo with no members of its own, only what NPDisabledFeatureDemo provides.
 */
namespace VoxelBusters.NativePlugins.Demo
{
	public class BillingDemo : NPDisabledFeatureDemo
	{
	}
}
