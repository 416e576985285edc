/*
 * Handles the level file buttons and shows the current level number, in red after a change and
 * green after a save. The number comes from LDFilesBrowserWindow, whose 0-based index is displayed
 * plus one. Ctrl+S saves through a fast path or falls back to the save browser.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LDLevelOperationsPanel : LDBasePanel
{
	public TextMeshProUGUI levelNumber;
	public TMP_InputField levelVersion;

	public override void Init(LDMain main)
	{
		base.Init(main);
		// Index 4 is shown as 5, and the delegate keeps the label in step whenever the browser
		// reports a new index.
		levelNumber.text = (LDFilesBrowserWindow.LevelWithLastAction + 1).ToString();
		LDFilesBrowserWindow.levelNumChanged = delegate(int a)
		{
			levelNumber.text = (a + 1).ToString();
		};
	}

	[UICallback]
	public void CreateLevel()
	{
		main.NewLevel();
		LDFilesBrowserWindow.LevelWithLastAction = -1;
	}

	[UICallback]
	public void LoadLevel()
	{
		main.OpenWindow(LDWindowType.FilesBrowser, new LDFilesBrowserWindowModel(LDFilesBrowserMode.Load, null));
	}

	[UICallback]
	public void SaveLevel()
	{
		main.OpenWindow(LDWindowType.FilesBrowser, new LDFilesBrowserWindowModel(LDFilesBrowserMode.Save, main.Level));
	}

	[UICallback]
	public void PlayLevel()
	{
		main.LoadLevel();
	}

	[UICallback]
	public void NextLevel()
	{
		LDFilesBrowserWindow.LoadNextLevel();
	}

	[UICallback]
	public void PrevLevel()
	{
		LDFilesBrowserWindow.LoadPrevLevel();
	}

	public void LevelChanged()
	{
		levelNumber.color = Color.red;
	}

	public void LevelSaved()
	{
		levelNumber.color = Color.green;
	}

	public void LevelNumberChanged(int levelNum)
	{
		// Unlike the delegate above, this writes the value as given, without adding one.
		levelNumber.text = levelNum.ToString();
	}

	[UICallback]
	public void LevelVersionEdited(string str_ver)
	{
		main.levelVersion = str_ver;
	}

	public void InitWithLevel(Match3Level level)
	{
		// The listener is detached while the text is set, so loading a level does not write its
		// version back into main.levelVersion through LevelVersionEdited.
		levelVersion.onValueChanged.RemoveListener(LevelVersionEdited);
		levelVersion.text = level.version.ToString();
		levelVersion.onValueChanged.AddListener(LevelVersionEdited);
	}

	private void Update()
	{
		// The fast save is tried only while the files browser is closed; when it returns false,
		// the save browser opens instead.
		if (Input.GetKeyDown(KeyCode.S) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && !base.main.IsWindowOpened(LDWindowType.FilesBrowser) && !LDFilesBrowserWindow.TrySaveLevelFast(main.Level))
		{
			SaveLevel();
		}
	}
}
