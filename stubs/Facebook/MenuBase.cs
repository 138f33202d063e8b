// Stand-in for the Facebook SDK examples' MenuBase (Facebook.Unity.Example): no IMGUI here, so a test types field text and clicks a button by its label, then calls OnGUI as a GUI pass would.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		/// <summary>Text typed into the field of each label.</summary>
		public readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();
		/// <summary>Label of the button clicked before the next GUI pass.</summary>
		public string m_clicked;
		/// <summary>The last result handed to HandleResult: its error, or else its raw text.</summary>
		public string m_lastResponse;

		protected abstract void GetGui();

		public void OnGUI()
		{
			GetGui();
			m_clicked = null;
		}

		protected bool Button(string label)
		{
			return label == m_clicked;
		}

		protected void LabelAndTextField(string label, ref string text)
		{
			string typed;
			if (m_fields.TryGetValue(label, out typed))
				text = typed;
		}

		protected void HandleResult(IResult result)
		{
			m_lastResponse = result.Error ?? result.RawResult;
		}
	}
}
