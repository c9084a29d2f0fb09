/*
 * Base class for popups. OnOk and OnCancel record a CloseResult, ask the UI to close the popup and
 * then raise Closing; NotifyClosing raises Closing without changing the result. Closed is raised
 * when the component is disabled. Subclasses override OnEnable to fill in their content.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Popup : MonoBehaviour
{
	public enum PopupType
	{
		RequiredTool,
		Gathering,
		VersionUpdate,
		GetZ,
		BackpackFull,
		ZBonusGranted
	}

	public enum Result
	{
		Ok,
		Cancel
	}

	public event System.Action<UI_Popup> Closing;
	public event System.Action<UI_Popup> Closed;
	public bool ShowBackground = true;
	[HideInInspector]
	public Result CloseResult = Result.Cancel;
	public PopupType Type;
	public AudioClip openSound;
	public Component TypeComponent;
	public bool DismissOnScreenPress;
	public Text PopupTitle;
	public Text PopupSubtitle;

	public void OnOk()
	{
		CloseResult = Result.Ok;
		// ClosePopup runs before Closing is raised, so Closing handlers already see the final
		// CloseResult.
		UI.Instance.ClosePopup();

		if (Closing != null)
		{
			Closing(this);
		}
	}

	public void OnCancel()
	{
		CloseResult = Result.Cancel;
		UI.Instance.ClosePopup();

		if (Closing != null)
		{
			Closing(this);
		}
	}

	public void NotifyClosing()
	{
		if (Closing != null)
		{
			Closing(this);
		}
	}

	/// <summary>
	/// Subclasses that override this call base.OnEnable to get the result reset and the open sound.
	/// </summary>
	protected virtual void OnEnable()
	{
		CloseResult = Result.Cancel;

		if (openSound != null)
            UI.Instance.Audio.PlayOneShot(openSound);
	}

	protected virtual void OnDisable()
	{
		if (Closed != null)
		{
			Closed(this);
		}
	}

    public virtual void OnRegister()
    {

    }
}
