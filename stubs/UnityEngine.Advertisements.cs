// Stand-in for the Unity Ads service: showing an ad only logs that one was shown.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show()
		{
			Debug.Log("An ad is shown.");
		}
	}
}
