using UnityEngine;

namespace SelbeRix.WebView
{
	/// <summary>Receives the native web view's messages (its Unity receiver is named "HiWebViewHelper").</summary>
	public class HiWebViewHelper : MonoBehaviour
	{
		/// <summary>
		/// Called by name from the native web view; the message argument is ignored.
		/// </summary>
		private void OnWebViewClose(string message)
		{
			SupportUtils.OnWebViewClose();
		}
	}
}
