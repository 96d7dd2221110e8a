// Stand-in for TextMeshPro's UI text.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text;
	}
}
