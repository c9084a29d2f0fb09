using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of buttons of which one is chosen. The buttons are the children of this panel and their
/// names are the values; the chosen one cannot be pressed again until another is.
/// </summary>
public class RadioButtons : MonoBehaviour
{
	public string defaultValue = string.Empty;
	public string currentValue = string.Empty;

	void Awake()
	{
		foreach (Button btn in GetComponentsInChildren<Button>(true))
		{
			string value = btn.name;
			btn.onClick.AddListener(() => ForceToValue(value));
		}
	}

	void Start()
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
