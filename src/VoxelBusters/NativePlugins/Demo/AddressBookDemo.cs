/*
 * Address book demo built on NPDisabledFeatureDemo; it only declares layout sizes, a render cap of
 * 50 contacts and contact storage.
 */
namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		private float												m_eachColumnWidth;
		private float 												m_eachRowHeight					= 150f;
		private int 												m_maxContactsToRender			= 50;
		
		private AddressBookContact[] 								m_contactsInfo;
		private UnityEngine.Texture[] 								m_contactPictures;
		
		private Utility.GUIScrollView								m_contactsScrollView;
		
	}
}
