using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of buttons of which one is chosen. The buttons are the children of this panel and their
/// names are the values; the scene wires each button to ForceToValue with its name ahead of its other
/// calls, so those read the new value. The chosen one cannot be pressed again until another is.
/// </summary>
public class RadioButtons : MonoBehaviour
{
	public string defaultValue = string.Empty;
	public string currentValue = string.Empty;

	void Awake()
	{
		if (currentValue == string.Empty)
		{
			ForceToValue(defaultValue);
		}
	}

	public void ForceToValue(string value)
	{
		currentValue = value;
		foreach (Button btn in GetComponentsInChildren<Button>(true))
		{
			btn.interactable = btn.name != value;
		}
	}
}
