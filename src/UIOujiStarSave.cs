using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyGame;

/// <summary>
/// 王子の星のセーブ画面のダイアログ
/// Show opens the save screen: the slot selector beside it, to save into (Show(true)). Its dialogs:
/// ShowDialog asks decide or cancel; ShowDialogBranch asks yes or no (left and right choose).
/// The answer hides the dialog and then calls its action, which may show the next one; Hide closes
/// the screen and hands control back to the caller's menu.
/// </summary>
public class UIOujiStarSave : MonoBehaviour
{
	public GameObject go_dialog;
	public Text text_message;

	private UnityAction actionYes;
	private UnityAction actionNo;
	private UnityAction actionCancel;
	private bool isBranch;
	private bool selectedYes;
	private bool isShowing;
	private bool isProcessOnly;
	private bool isOpen;
	private OujiStarCharacter caller;

	public void Show(OujiStarCharacter caller)
	{
		this.caller = caller;
		isOpen = true;
		gameObject.SetActive(true);
		SaveSlotSelector selector = GetComponent<SaveSlotSelector>();
		selector.LoadSaveData();
		selector.Show(true);
	}

	public void Hide()
	{
		isShowing = false;
		isProcessOnly = false;
		actionYes = actionNo = actionCancel = null;
		if (go_dialog != null)
		{
			go_dialog.SetActive(false);
		}
		if (isOpen)
		{
			isOpen = false;
			caller.EnableMainMenu();
		}
	}

	/// <summary>
	/// Hides the dialog after a load; the screen goes on with the loaded game.
	/// </summary>
	public void HideLoadEnd()
	{
		Hide();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The next dialog answers only: the screen behind it takes no input meanwhile.
	/// </summary>
	public void EnableProcessOnly()
	{
		isProcessOnly = true;
	}

	public bool Showing()
	{
		return isOpen;
	}

	public bool ShowingDialog()
	{
		return isShowing || isProcessOnly;
	}

	public void ShowDialog(string message, UnityAction yes, UnityAction cancel)
	{
		Open(message, yes, yes, cancel, false, true);
	}

	public void ShowDialogBranch(string message, UnityAction yes, UnityAction no, UnityAction cancel, bool defaultYes)
	{
		Open(message, yes, no, cancel, true, defaultYes);
	}

	private void Open(string message, UnityAction yes, UnityAction no, UnityAction cancel, bool branch, bool defaultYes)
	{
		actionYes = yes;
		actionNo = no;
		actionCancel = cancel;
		isBranch = branch;
		selectedYes = defaultYes;
		isShowing = true;
		skipFrame = true;
		gameObject.SetActive(true);
		if (go_dialog != null)
		{
			go_dialog.SetActive(true);
		}
		if (text_message != null)
		{
			text_message.text = message;
		}
	}

	/// <summary>
	/// The press that opened a dialog is not its answer.
	/// </summary>
	private bool skipFrame;

	void Update()
	{
		if (!isShowing || actionYes == null && actionNo == null && actionCancel == null)
		{
			return;
		}
		if (skipFrame)
		{
			skipFrame = false;
			return;
		}
		InputController input = SingletonMonoBehaviour<InputController>.Instance;
		if (isBranch && (input.Pad(0).IsDown(InputStatus.KeyMap.Left) || input.Pad(0).IsDown(InputStatus.KeyMap.Right)))
		{
			selectedYes = !selectedYes;
		}
		UnityAction answer = null;
		if (input.IsSelectDown(0))
		{
			answer = selectedYes ? actionYes : actionNo;
		}
		else if (input.IsChancelDown(0))
		{
			answer = actionCancel;
		}
		if (answer == null)
		{
			return;
		}
		isShowing = false;
		isProcessOnly = false;
		actionYes = actionNo = actionCancel = null;
		if (go_dialog != null)
		{
			go_dialog.SetActive(false);
		}
		answer();
	}
}
