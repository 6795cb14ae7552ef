using System.Collections.Generic;
using System.Linq;
using MyGame;
using UnityEngine;

namespace PMod.Save
{
	/// <summary>
	/// Saves and loads the console's settings and macros.
	/// </summary>
	public class ConsoleSave : SingletonMonoBehaviour<ConsoleSave>
	{
		/// <summary>
		/// The minimum possible console font size.
		/// </summary>
		const int MIN_FONT_SIZE = 10;
		/// <summary>
		/// The maximum possible console font size.
		/// </summary>
		const int MAX_FONT_SIZE = 34;
		/// <summary>
		/// The default console macros.
		/// </summary>
		static readonly List<MacroData> DEFAULT_MACROS = new List<MacroData>()
		{
			new MacroData()
			{
				// Keys are matched by equality, so two defaults on one key would leave the later
				// one unreachable through lookups.
				key = KeyCode.F1,
				macro = "frameadvance",
			},
			new MacroData()
			{
				key = KeyCode.F2,
				macro = "freeze",
			},
			new MacroData()
			{
				key = KeyCode.F3,
				macro = "noclip",
			},
			new MacroData()
			{
				key = KeyCode.F4,
				macro = "draw katamaricollision",
			},
			new MacroData()
			{
				key = KeyCode.F5,
				macro = "draw objectboxes vaultpoints",
			},
			new MacroData()
			{
				key = KeyCode.F6,
				macro = "overlay",
			},
			new MacroData()
			{
				key = KeyCode.F10,
				macro = "initialrng",
			},
			new MacroData()
			{
				key = KeyCode.F7,
				macro = "randomlevel",
			},
			new MacroData()
			{
				key = InputStatus.KeyMap.R2.GetKeyCode().Value,
				macro = "savestate",
			},
			new MacroData()
			{
				key = InputStatus.KeyMap.L2.GetKeyCode().Value,
				macro = "loadstate",
			},
			new MacroData()
			{
				key = InputStatus.KeyMap.Back.GetKeyCode().Value,
				macro = "lockstate",
			},
		};

		/// <summary>
		/// Returns the live list held by the save data, so edits to it change what the next write
		/// stores.
		/// </summary>
		public List<MacroData> GetSavedMacros()
		{
			return saveFile.saveData.console.macros;
		}

		/// <summary>
		/// Captured at construction, so the XmlSaveFile singleton must exist before this one is
		/// created.
		/// </summary>
		readonly XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;

		/// <summary>
		/// Temporary macros that do not get saved.
		/// </summary>
		public List<MacroData> tempMacros = new List<MacroData>();

		/// <summary>
		/// Default built-in macros from v0.7.1 for people who played prior v0.6.0.
		/// </summary>
		static readonly List<MacroData> DEFAULT_MACROS_V071 = new List<MacroData>()
		{
			new MacroData()
			{
				key = KeyCode.F7,
				macro = "randomlevel",
			},
			new MacroData()
			{
				key = InputStatus.KeyMap.R2.GetKeyCode().Value,
				macro = "savestate",
			},
			new MacroData()
			{
				key = InputStatus.KeyMap.L2.GetKeyCode().Value,
				macro = "loadstate",
			},
			new MacroData()
			{
				key = InputStatus.KeyMap.Back.GetKeyCode().Value,
				macro = "lockstate",
			},
		};

		/// <summary>
		/// Runs on construction: an empty saved list gets the full defaults, otherwise only missing
		/// v0.7.1 keys are filled in.
		/// </summary>
		public ConsoleSave()
		{
			if (GetSavedMacros().Count == 0)
			{
				//	make defaults
				SaveDefaultMacros();
			}
			else
			{
				TrySaveV071DefaultMacros();
			}
		}

		void SaveDefaultMacros()
		{
			// Assigns the static list itself, so later edits to saved macros also change
			// DEFAULT_MACROS for the rest of the session.
			saveFile.saveData.console.macros = DEFAULT_MACROS;
			saveFile.WriteSaveFile();
		}

		void TrySaveV071DefaultMacros()
		{
			bool madeChanges = false;

			var savedMacros = GetSavedMacros();

			foreach (var macroData in DEFAULT_MACROS_V071)
			{
				// Checks temporary macros too, so a key bound only temporarily still blocks its
				// v0.7.1 default from being saved.
				if (GetActiveMacro(macroData.key) == null)
				{
					UpdateMacroList(savedMacros, macroData.key, macroData.macro);
					madeChanges = true;
				}
			}

			// Writes only when a default was added, so loading an up-to-date save leaves the file
			// untouched.
			if (madeChanges)
			{
				saveFile.WriteSaveFile();
			}
		}

		public int GetFontSize()
		{
			return saveFile.saveData.console.fontSize;
		}

		public int ChangeFontSize(int delta)
		{
			// Stored as the clamped value, e.g. size 32 plus 5 gives 34, not 37.
			var updatedValue = Mathf.Clamp(
				saveFile.saveData.console.fontSize + delta,
				MIN_FONT_SIZE,
				MAX_FONT_SIZE
			);
			// Not written to disk here; it persists only when some later call writes the save
			// file.
			saveFile.saveData.console.fontSize = updatedValue;
			return updatedValue;
		}

		public IEnumerable<MacroData> GetAllActiveMacros()
		{
			// Temporary macros come first, so a key bound in both lists yields the temporary one
			// first, matching GetActiveMacro.
			var allMacros = tempMacros.Concat(GetSavedMacros());
			return allMacros;
		}

		public IEnumerable<MacroData> GetActiveMacrosOfType(bool saved)
		{
			return saved ? GetSavedMacros() : tempMacros;
		}

		/// <summary>
		/// Gets the macro for the specified key.
		/// </summary>
		/// <param name="key">The keyboard key of the desired macro.</param>
		public string GetActiveMacro(KeyCode key)
		{
			//	check the temporary macros first
			var temporaryMacro = FindMacroWithKey(tempMacros, key);
			if (temporaryMacro != null)
			{
				//	found a temporary macro with the specified key
				return temporaryMacro.Value.macro;
			}

			//	didn't find a temporary macro, check saved macros
			var macro = FindMacroWithKey(GetSavedMacros(), key);
			if (macro != null)
			{
				//	found a saved macro with the specified key
				return macro.Value.macro;
			}

			//	didn't find any macro
			return null;
		}

		/// <summary>
		/// Sets a macro for the specified key.
		/// </summary>
		/// <param name="key">The keyboard key of the desired macro.</param>
		/// <param name="macro">The desired macro.</param>
		/// <param name="shouldSave">Whether the macro should be saved.</param>
		public void SetMacro(KeyCode key, string macro, bool shouldSave)
		{
			// Both branches edit lists in place; only the saved list is written to disk.
			var macros = shouldSave ? GetSavedMacros() : tempMacros;
			UpdateMacroList(macros, key, macro);
			if (shouldSave)
			{
				saveFile.WriteSaveFile();
			}
		}

		/// <summary>
		/// Deletes a macro for the specified key, both temporary and saved.
		/// If a macro was deleted, the type of macro and the deleted macro
		/// string is returned.
		///
		/// If no macro was deleted, null is returned.
		/// </summary>
		/// <param name="key">The keyboard key of the desired macro.</param>
		public DeleteMacroResult? DeleteMacro(KeyCode key)
		{
			// A key in both lists loses only its temporary macro per call, and the saved one shows
			// through again.
			var tempDataIndex = tempMacros.FindIndex(data => data.key == key);
			if (tempDataIndex >= 0)
			{
				//	try to delete temporary first
				var macro = tempMacros[tempDataIndex].macro;
				tempMacros.RemoveAt(tempDataIndex);
				return new DeleteMacroResult()
				{
					saved = false,
					macro = macro,
				};
			}

			var savedDataIndex = GetSavedMacros().FindIndex(data => data.key == key);
			if (savedDataIndex >= 0)
			{
				//	then delete saved
				var macro = GetSavedMacros()[savedDataIndex].macro;
				// Removed from the saved list and written at once, as SetMacro writes a saved macro.
				GetSavedMacros().RemoveAt(savedDataIndex);
				saveFile.WriteSaveFile();
				return new DeleteMacroResult()
				{
					saved = true,
					macro = macro,
				};
			}

			return null;
		}

		MacroData? FindMacroWithKey(List<MacroData> macros, KeyCode key)
		{
			var index = macros.FindIndex(data => data.key == key);
			// Returns the first match only; later duplicates of a key are ignored.
			MacroData? data = index != -1 ? macros[index] : default(MacroData?);
			return data;
		}

		void UpdateMacroList(List<MacroData> macros, KeyCode key, string macro)
		{
			var dataIndex = macros.FindIndex(data => data.key == key);
			var data = new MacroData() { key = key, macro = macro };
			// Replaces the first match or appends, so this never adds a second entry for a key
			// already present.
			if (dataIndex == -1) // not found
			{
				macros.Add(data);
			}
			else
			{
				macros[dataIndex] = data;
			}
		}
	}
}
