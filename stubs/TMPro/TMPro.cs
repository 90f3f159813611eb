// Stand-in for TextMesh Pro's text, input field and dropdown components (headless: text is kept, not drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		[SerializeField] private string m_text = "";

		public string text { get => m_text; set => m_text = value; }
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable
	{
		[SerializeField] private string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class TMP_Dropdown : Selectable
	{
		[SerializeField] private int m_Value;
		// The entries' texts; the value is an index into them.
		internal System.Collections.Generic.List<string> options = new System.Collections.Generic.List<string>();

		public int value { get => m_Value; set => m_Value = value; }

		public void AddOptions(System.Collections.Generic.List<string> texts) => options.AddRange(texts);
	}
}
