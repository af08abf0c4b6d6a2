// Stand-in for Unity (UnityEngine.UI): the fields of the UI components that the scripts in src/ read and set.
namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Color color;
		public float fillAmount = 1;
	}

	public class Text : Component
	{
		public string text = "";
	}

	public class Slider : Component
	{
		public float value;
	}

	public class InputField : Component
	{
		public string text = "";
	}

	public class Scrollbar : Component
	{
		public float value;
	}
}
