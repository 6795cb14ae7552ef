/*
 * Builds the mod's option menu model and the text tables that display lists. Each ModOption maps
 * saved integer values to localized string ids, and ModOptionsUI keeps a fixed list of them,
 * addressed by position, reading and writing values through XmlSaveFile's mod option data.
 * ScrollableTextTable shows a window of a flat string array on a grid of rows and columns, with
 * optional arrow rows and a time-based scroll cooldown. MultiTextTable holds several such lists
 * and cycles through them. QualityOptionGroup finds four menu objects by name, or clones them from
 * group 0, and lines them up with an example group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyGame;
using PMod.Category;
using PMod.Save;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace PMod.UI {
	/// <summary>
	/// Pairs an option tag and title id with a map from saved value to choice string id; stepping
	/// through choices follows valueOrder, not numeric order.
	/// </summary>
	public class ModOption {
		public OPTION_TAG tag;
		public string titleId;
		public Dictionary<int, string> stringMap;

		List<int> valueOrder;

		public ModOption(OPTION_TAG tag, string titleId, Dictionary<int, string> stringMap) {
			this.tag = tag;
			this.titleId = titleId;
			this.stringMap = stringMap;
			// The key order is captured once here, in the order the dictionary enumerates its
			// keys, and AdjacentValue cycles in that order.
			valueOrder = stringMap.Keys.ToList();
		}

		string ToLocal(string id) => PModStrings.GetLocalString(id);

		public string OptionName() => ToLocal(titleId);

		/// <summary>
		/// Choice names come out in valueOrder, so their positions match the cycling order.
		/// </summary>
		public List<string> ChoiceNames() =>
			valueOrder.Select(v => stringMap[v]).Select(ToLocal).ToList();

		/// <summary>
		/// The argument is a saved value used as a dictionary key, not a position; a value missing
		/// from stringMap makes the lookup throw KeyNotFoundException.
		/// </summary>
		public string GetChoice(int choiceIdx) => ToLocal(stringMap[choiceIdx]);

		/// <summary>
		/// Steps one place and wraps at both ends. Example: keys [0, 1], current 1, increased:
		/// newIndex 2 equals Count, so it returns 0. A value not in the list gives IndexOf -1, so
		/// stepping up lands on the first value.
		/// </summary>
		public int AdjacentValue(int currentValue, bool increased) {
			var currentIndex = valueOrder.IndexOf(currentValue);
			var newIndex = currentIndex + (increased ? 1 : -1);

			if (newIndex == -1) {
				return valueOrder.Last();
			} else if (newIndex == valueOrder.Count) {
				return valueOrder.First();
			} else {
				return valueOrder[newIndex];
			}
		}

		/// <summary>
		/// Does nothing by default; only CategoryGroupsOption overrides it here.
		/// </summary>
		public virtual void AdvanceSelectedValue(int currentValue) {}

		public virtual Color ValueColor(int optionIdx) => Color.white;
	}

	/// <summary>
	/// Choices are the enabled category groups; confirming one toggles it in the save data, and its
	/// colour shows whether it is on.
	/// </summary>
	public class CategoryGroupsOption : ModOption {
		static XmlSaveFile saveFile = XmlSaveFile.Instance;

		/// <summary>
		/// Sorting by enum value makes valueOrder cycle through the groups in enum order.
		/// </summary>
		static List<CATEGORY_GROUP_TAG> categoryGroups =
			CategoryHelper.GetEnabledCategoryGroups()
				.OrderBy(tag => (int)tag)
				.ToList();

		public CategoryGroupsOption() : base(
			OPTION_TAG.CATEGORY_GROUP,
			"PMOD_078",
			categoryGroupStringMap
		) {}

		/// <summary>
		/// Static initializers run in textual order, so this map is built after categoryGroups,
		/// which it depends on.
		/// </summary>
		static Dictionary<int, string> categoryGroupStringMap =
			categoryGroups.ToDictionary(
				group => (int)group,
				PModStrings.GetLocalCategoryGroupName
			);

		public override void AdvanceSelectedValue(int currentValue)  {
			// The toggle runs inside the UpdateModOptions callback. Its nullable result chooses
			// the sound: null plays the bonk, true the neutral ack and false the negative ack.
			saveFile.UpdateModOptions(data => {
				var newStatus = data.ToggleCategoryGroup(
					(CATEGORY_GROUP_TAG)currentValue
				);

				if (newStatus == null) {
					PModAudio.PlaySFX(SOUND.GAME_BONK_RANDOM);
				} else if (newStatus == true) {
					PModAudio.PlaySFX(SOUND.COMMON_ACK_NEUTRAL);
				} else {
					PModAudio.PlaySFX(SOUND.COMMON_ACK_NEGATIVE);
				}
			});
		}

		/// <summary>
		/// The parameter is the saved field value that ModOptionsUI passes, which is the group's
		/// enum value.
		/// </summary>
		public override Color ValueColor(int choiceIdx) {
			var tag = (CATEGORY_GROUP_TAG)choiceIdx;
			// A group counts as enabled when its tag appears anywhere in the saved list.
			var enabled = saveFile.saveData.modOptions.enabledCategoryGroups.FindIndex(
				t => t == tag
			) >= 0;
			return enabled ? Color.green : Color.red;
		}
	}

	/// <summary>
	/// Saved values 0 and 1 map to the two system strings, and every BooleanOption instance shares
	/// this same static dictionary.
	/// </summary>
	public class BooleanOption : ModOption {
		static Dictionary<int, string> boolValues = new Dictionary<int, string> {
			{ 0, "UI_SYS_221" },
			{ 1, "UI_SYS_220" },
		};

		public BooleanOption(OPTION_TAG tag, string titleId) :
			base(
				tag,
				titleId,
				boolValues
			) {}
	}

	public class CousinOption : ModOption {
		public CousinOption() : base(
			OPTION_TAG.COUSIN,
			"PMOD_048",
			cousinNameValues
		) {}

		/// <summary>
		/// Range(1, 25) yields the keys 1 through 25, so cousin value 0 is not a choice.
		/// </summary>
		public static Dictionary<int, string> cousinNameValues = Enumerable
			.Range(1, 25)
			.Select(i => new { i, name = PModStrings.GetCousinNameId((COUSIN_TAG)i) })
			.ToDictionary(tuple => tuple.i, tuple => tuple.name);
	}

	public class KatamariModelOption : ModOption {
		public KatamariModelOption() : base(
			OPTION_TAG.KATAMARI_MODEL,
			"PMOD_049",
			katamariModelValues
		) {}

		/// <summary>
		/// Range(0, 26) yields the keys 0 through 25, so there are 26 model choices.
		/// </summary>
		public static Dictionary<int, string> katamariModelValues = Enumerable
			.Range(0, 26)
			.Select(i => new { i, name = PModStrings.GetKatamariModelNameId((KATAMARI_MODEL_TAG)i) })
			.ToDictionary(tuple => tuple.i, tuple => tuple.name);
	}

	public class BgmOption : ModOption {
		struct BgmOptionType {
			public int i;
			public string name;
		}
		/// <summary>
		/// The two special entries are concatenated first, so -2 and -1 lead the cycle ahead of the
		/// songs. ToDictionary throws if any song's enum value equals -2 or -1.
		/// </summary>
		static IEnumerable<BgmOptionType> specialTypes =
			new List<BgmOptionType> {
				new BgmOptionType {
					i = -2,
					name = "PMOD_053"
				},
				new BgmOptionType {
					i = -1,
					name = "PMOD_024"
				},
			};

		/// <summary>
		/// The Select is lazy and only runs when bgmValues is built below; that works because
		/// songTypes is declared above bgmValues.
		/// </summary>
		static IEnumerable<BgmOptionType> songTypes = PModAudio.gameplayBgms.Select(
			bgm => new BgmOptionType {
				i = (int)bgm,
				name = PModStrings.GetLocalBgmSongId(bgm),
			}
		);

		static Dictionary<int, string> bgmValues = specialTypes
			.Concat(songTypes)
			.ToDictionary(type => type.i, type => type.name);

		public BgmOption(OPTION_TAG optionTag, string titleId) : base(
			optionTag,
			titleId,
			bgmValues
		) {}
	}

	public class ModOptionsUI : SingletonMonoBehaviour<ModOptionsUI> {
		/// <summary>
		/// A position in this list is the optionIdx used by ChangeOptionValue and
		/// AdvanceSelectedValue, and the static list helpers below return their results in the same
		/// order.
		/// </summary>
		static readonly List<ModOption> modOptions = new List<ModOption> {
			new CategoryGroupsOption(),
			new BooleanOption(OPTION_TAG.ALWAYS_RESET_RNG, "PMOD_062"),
			new BooleanOption(OPTION_TAG.RUN_IN_BG, "PMOD_033"),
			new BooleanOption(OPTION_TAG.SPAWN_COUSINS, "PMOD_034"),
			new BooleanOption(OPTION_TAG.SPAWN_PRESENTS, "PMOD_035"),
			new BooleanOption(OPTION_TAG.KING_1ST_MSG, "PMOD_036"),
			new BooleanOption(OPTION_TAG.INGAME_SPLITS, "PMOD_037"),
			new ModOption(
				OPTION_TAG.TIMER_FORMAT,
				"PMOD_023",
				new Dictionary<int, string> {
					{ (int)TIMER_FORMAT_TAG.DEFAULT, "PMOD_024" },
          { (int)TIMER_FORMAT_TAG.SECONDS, "PMOD_025" },
          { (int)TIMER_FORMAT_TAG.TENTHS, "PMOD_026" },
          { (int)TIMER_FORMAT_TAG.HUNDREDTHS, "PMOD_027" },
				}
			),
			new BgmOption(OPTION_TAG.BGM, "PMOD_060"),
			new BgmOption(OPTION_TAG.OVERWORLD_BGM, "PMOD_077"),
      new CousinOption(),
      new KatamariModelOption(),
		};

		public static int ModOptionCount() => modOptions.Count;

        public static List<string> ModOptionNames() =>
          modOptions.Select(opt => opt.OptionName()).ToList();

        public static List<List<string>> ModOptionChoiceNames() =>
          modOptions.Select(opt => opt.ChoiceNames()).ToList();

        /// <summary>
        /// Each option's saved integer is read with GetField and turned into a localized choice
        /// name through that option's map.
        /// </summary>
        public static List<string> ModOptionValues(ModOptionsSaveData data) =>
          modOptions.Select(
            opt => opt.GetChoice(data.GetField(opt.tag))
          ).ToList();

        /// <summary>
        /// Colours use the same saved value as the text, so a category group's colour tracks its
        /// enabled state.
        /// </summary>
        public static List<Color> ModOptionValueColors(ModOptionsSaveData data) =>
          modOptions.Select(
            opt => opt.ValueColor(data.GetField(opt.tag))
          ).ToList();

        XmlSaveFile saveFile = XmlSaveFile.Instance;

        public ModOptionsSaveData CurrentOptionData() =>
            saveFile.saveData.modOptions;

        /// <summary>
        /// The read, the step and the write all happen inside one UpdateModOptions callback, on the
        /// data object that the callback receives.
        /// </summary>
        public void ChangeOptionValue(int optionIdx, bool increaseValue) {
            saveFile.UpdateModOptions(data => {
				var opt = modOptions[optionIdx];
	            var tag = opt.tag;
	            var currentValue = data.GetField(tag);
	            var newValue = opt.AdjacentValue(currentValue, increaseValue);

	            data.SetField(tag, newValue);
			});
        }

        /// <summary>
        /// Reads the value outside any callback and hands it to the option. For category groups,
        /// this value is the currently shown group, and that group is the one toggled.
        /// </summary>
        public void AdvanceSelectedValue(int optionIdx) {
            var opt = modOptions[optionIdx];
            var tag = opt.tag;
            var currentValue = saveFile.saveData.modOptions.GetField(tag);
            opt.AdvanceSelectedValue(currentValue);
        }
	}

	/// <summary>
	/// Keeps several data lists and renders one at a time; Advance moves to the next and wraps
	/// around.
	/// </summary>
	class MultiTextTable : ScrollableTextTable {
		List<ScrollableListData> allData;
		int renderedIdx = 0;

		public MultiTextTable(
			Vector3 rootPosition,
			Text entryPrototype,
			int rows,
			int cols,
			float rowHeight,
			float colWidth,
			bool showArrows = true,
			TextAnchor? forcedTextAlignment = null
		) : base(
			rootPosition,
			entryPrototype,
			rows,
			cols,
			rowHeight,
			colWidth,
			showArrows,
			forcedTextAlignment
		) {}

		public void RenderDataList(
			IEnumerable<ScrollableListData> dataList,
			LIST_TAG? initialTag = null
		) {
			// allData is set even when the list is empty, so later calls see an empty list rather
			// than null.
			allData = dataList.ToList();

			// An empty list renders nothing and leaves renderedIdx as it was.
			if (allData.Count == 0) return;

			int initialIndex = 0;
			if (initialTag != null) {
				var initialIdx = allData.FindIndex(data => data.tag == initialTag);
				// Both "not found" (-1) and index 0 keep the default of 0.
				if (initialIdx > 0) {
					initialIndex = initialIdx;
				}
			}

			RenderData(allData[initialIndex]);
			renderedIdx = initialIndex;
		}

		public void Advance() {
			// Needs RenderDataList to have run first, because allData starts out null.
			if (allData.Count <= 1) return;

			renderedIdx += 1;
			if (renderedIdx == allData.Count) {
				renderedIdx = 0;
			}

			PModAudio.PlaySFX(SOUND.COMMON_ACK_NEUTRAL);

			RenderData(allData[renderedIdx]);
		}

		public ScrollableListData RenderedData() =>
			(allData == null || allData.Count == 0)
				? null
				: allData[renderedIdx];

		/// <summary>
		/// Every entry with a matching tag is replaced, but only the displayed one is redrawn, and
		/// RenderData then jumps to the top or bottom.
		/// </summary>
		public void SetData(LIST_TAG list, ScrollableListData newData) {
			for (int i = 0; i < allData.Count; i++) {
				if (allData[i].tag != list) continue;

				allData[i] = newData;

				if (renderedIdx == i) {
					RenderData(newData);
				}
			}
		}
	}

	/// <summary>
	/// Stands for one row of the quality menu: left and right buttons, a label and a value text,
	/// all found by names built from optionIdx.
	/// </summary>
	class QualityOptionGroup {
		static UIHelper ui = UIHelper.Instance;
		int optionIdx;
		GameObject buttonL;
		GameObject buttonR;
		GameObject textItem;
		UguiFocusText textItemFocus;
		GameObject textItemExp;

        public QualityOptionGroup(GameObject mainMenu, int optionIdx) {
            // GetChild from index is a small traps, it might break.
            this.optionIdx = optionIdx;
            // Only the direct children of mainMenu are searched, matched by exact name.
            foreach (Transform a in mainMenu.transform) {
              if (a.name == ButtonLName(optionIdx)) {
                buttonL = a.gameObject;
              }

              if (a.name == ButtonRName(optionIdx)) {
                buttonR = a.gameObject;
              }

              if (a.name == TextItemName(optionIdx)) {
                textItem = a.gameObject;
              }

              if (a.name == TextItemExpName(optionIdx)) {
                textItemExp = a.gameObject;
              }
            }

            // Cannot find corresponding gameobject in the hierarchy, it means the user haven't got
            // a pair of funtional texts yet, which is able to operate the video quality settings.
            if (buttonL == null) {
              // Cloning needs the group 0 objects under mainMenu; if one is missing, Find returns
              // null and the .gameObject access throws.
              Transform parent = mainMenu.transform;

              buttonL = GameObject.Instantiate(parent.Find(ButtonLName(0)).gameObject, parent);
              buttonL.name = ButtonLName(optionIdx);

              buttonR = GameObject.Instantiate(parent.Find(ButtonRName(0)).gameObject, parent);
              buttonR.name = ButtonRName(optionIdx);

              textItem = GameObject.Instantiate(parent.Find(TextItemName(0)).gameObject, parent);
              textItem.name = TextItemName(optionIdx);

              textItemExp = GameObject.Instantiate(parent.Find(TextItemExpName(0)).gameObject, parent);
              textItemExp.name = TextItemExpName(optionIdx);
            }

            textItemFocus = textItem.GetComponent<UguiFocusText>();
        }

        public void PositionGroup(QualityOptionGroup example, float y) {
          // The two-argument Vector3 sets z to 0; x comes from the example group and y is the
          // given row height.
          buttonL.transform.position = new Vector3(
            example.buttonL.transform.position.x,
            y
          );
          buttonL.SetActive(true);

          buttonR.transform.position = new Vector3(
            example.buttonR.transform.position.x,
            y
          );
          buttonR.SetActive(true);

          // Text style is copied from the example before the object is shown, so the row matches
          // the example's look.
          ui.CopyTextProps(
            example.textItem.GetComponent<Text>(),
            textItem.GetComponent<Text>()
          );
          textItem.transform.position = new Vector3(
            example.textItem.transform.position.x,
            y
          );
          textItem.SetActive(true);
          textItem.GetComponent<UITextLocalizer>().SetEnabled(false);

          ui.CopyTextProps(
            example.textItemExp.GetComponent<Text>(),
            textItemExp.GetComponent<Text>()
          );
          textItemExp.transform.position = new Vector3(
            example.textItemExp.transform.position.x,
            y
          );
          textItemExp.SetActive(true);
        }

        public void SetAdjacentGroups(QualityOptionGroup up, QualityOptionGroup down) {
          // Sets this row's focus id and its up and down neighbours so the focus system can move
          // between rows.
          textItemFocus.focusID = optionIdx;
          textItemFocus.UpKeyMove = up.textItemFocus;
          textItemFocus.DownKeyMove = down.textItemFocus;
        }

        public void Hide() {
          buttonL.SetActive(false);
          buttonR.SetActive(false);
          textItem.SetActive(false);
          textItemExp.SetActive(false);
        }

        public void AttachTextsToUguiUtility(Dictionary<int, Text> listText) {
          // Both texts are keyed by their hash codes. Dictionary.Add throws on a duplicate key, so
          // attaching the same group twice to one dictionary fails.
          listText.Add(textItem.GetComponent<Text>().GetHashCode(), textItem.GetComponent<Text>());
          listText.Add(textItemExp.GetComponent<Text>().GetHashCode(), textItemExp.GetComponent<Text>());
        }

        string ButtonLName(int optionIdx) => $"Button{optionIdx}L";
        string ButtonRName(int optionIdx) => $"Button{optionIdx}R";
        string TextItemName(int optionIdx) => $"TextItem{optionIdx}";
        string TextItemExpName(int optionIdx) => $"TextItemExp{optionIdx}";
    }

	/// <summary>
	/// One list for a table: a title, rows (null hides the table), a tag MultiTextTable uses to
	/// find it, an alignment and whether to start scrolled to the bottom.
	/// </summary>
	public class ScrollableListData {
		public string title;
		public string[] rows;
		public LIST_TAG tag;
		public TextAnchor textAlignment = TextAnchor.MiddleCenter;
		public bool startAtBottom = false;
	}

	class ScrollableTextTable : TextTable {
		TextAnchor? forcedTextAlignment;
		int rowCursor = 0;
		string[] allValues;
		bool showArrows;
		/// <summary>
		/// Together these fields throttle scrolling: a scroll is ignored until scrollCooldown has
		/// passed since lastScrollTime.
		/// </summary>
		DateTimeOffset lastScrollTime = DateTimeOffset.Now;
		TimeSpan slowCooldown = TimeSpan.FromSeconds(0.125);
		TimeSpan fastCooldown = TimeSpan.FromSeconds(0.02);
		TimeSpan scrollCooldown;

		public ScrollableTextTable(
			Vector3 rootPosition,
			Text entryPrototype,
			int rows,
			int cols,
			float rowHeight,
			float colWidth,
			bool showArrows = true,
			TextAnchor? forcedTextAlignment = null
		) : base(
			rootPosition,
			entryPrototype,
			rows,
			cols,
			rowHeight,
			colWidth
		) {
			this.showArrows = showArrows;
			this.forcedTextAlignment = forcedTextAlignment;
			// Tables with more than 50 rows start with the fast cooldown; StickScroll later
			// replaces it on every call.
			scrollCooldown = rows > 50 ? fastCooldown : slowCooldown;
		}

		public ScrollableTextTable(
			Vector3 rootPosition,
			Text entryPrototype,
			int rows,
			int cols,
			float[] rowHeights,
			float[] colWidths,
			bool showArrows = true,
			TextAnchor? forcedTextAlignment = null
		) : base(
			rootPosition,
			entryPrototype,
			rows,
			cols,
			rowHeights,
			colWidths
		) {
			this.showArrows = showArrows;
			this.forcedTextAlignment = forcedTextAlignment;
			scrollCooldown = rows > 50 ? fastCooldown : slowCooldown;
		}

		/// <summary>
		/// StickScroll reads these fields again on each call, so new values apply from the next
		/// stick scroll.
		/// </summary>
		public void SetFastScrollCooldown(TimeSpan fastCooldown) => this.fastCooldown = fastCooldown;

		public void SetSlowScroolCooldown(TimeSpan slowCooldown) => this.slowCooldown = slowCooldown;

		public void RenderData(ScrollableListData data) {
			// Null rows hide the table, and SetEntryValues then treats them as an empty array.
			SetVisibility(data.rows != null);
			SetEntryValues(data.rows);
			if (data.startAtBottom) {
				JumpToBottom();
			} else {
				JumpToTop();
			}

			foreach (Text entry in entries) {
				entry.alignment = forcedTextAlignment ?? data.textAlignment;
			}
		}

		public void SetEntryValues(string[] values) {
			if (values == null) {
				values = new string[0];
			}
			allValues = values;
			SetValuesAtCursor();
		}

		public bool StickScroll(float stickY) {
			if (allValues == null) return false;

			// The sign is flipped, so pushing the stick up (positive) moves the cursor toward the
			// top.
			var directionSign = Math.Sign(stickY) * -1;
			var stickYAbs = Math.Abs(stickY);

			int quantity;

			// Example: stickY 0.7 gives direction -1 and quantity 2, so the cursor moves up two
			// rows. A stickY of exactly 0 still calls Scroll(0), which uses up the cooldown
			// without moving.
			if (stickYAbs > 0.6f) {
				scrollCooldown = fastCooldown;
				if (stickYAbs > 0.95f) {
					quantity = 3;
				} else {
					quantity = 2;
				}
			} else {
				scrollCooldown = slowCooldown;
				quantity = 1;
			}

			return Scroll(directionSign * quantity);
		}

		bool Scroll(int cursorChange) {
			var now = DateTimeOffset.Now;
			// While the cooldown has not passed, the call returns false and the cursor stays put.
			if (now - lastScrollTime < scrollCooldown)
				return false;
			lastScrollTime = now;

			rowCursor += cursorChange;

			SetValuesAtCursor();

			return true;
		}

		public void JumpToTop() {
			rowCursor = 0;
			SetValuesAtCursor();
		}

		public void JumpToBottom() {
			// If the content is shorter than the window, the bottom is the top.
			if (AllRows() < DisplayedRows()) {
				rowCursor = 0;
			} else {
				rowCursor = AllRows() - DisplayedRows();
			}
			SetValuesAtCursor();
		}

		/// <summary>
		/// A trailing partial row counts as a full row. Example: 7 values in 2 columns count as 4
		/// rows.
		/// </summary>
		int AllRows() => (allValues.Length + cols - 1) / cols;

		/// <summary>
		/// With arrows on, the first and last grid rows are kept for the arrow markers.
		/// </summary>
		int DisplayedRows() => showArrows ? rows - 2 : rows;

		bool AtTop() => rowCursor <= 0;

		bool AtBottom() => rowCursor + DisplayedRows() >= AllRows();

		/// <summary>
		/// The bottom check runs first. Example: 3 data rows and 5 displayed rows makes AtBottom
		/// true and sets the cursor to -2, and then AtTop resets it to 0.
		/// </summary>
		void ClampRowCursor() {
			if (AtBottom()) {
				rowCursor = AllRows() - DisplayedRows();
			}
			if (AtTop()) {
				rowCursor = 0;
			}
		}

		void SetValuesAtCursor() {
			ClampRowCursor();

			var allValuesCursor = rowCursor * cols;
			var displayArraySize = rows * cols;
			var displayArray = new string[displayArraySize];

			if (showArrows) {
				if (!AtTop()) {
					displayArray[0] = "↑ ↑";
				}

				if (!AtBottom()) {
					displayArray[(rows - 1) * cols] = "↓ ↓";
				}

				// With arrows, the values start one row down. Example: rows 5, cols 2, cursor 1:
				// allValuesCursor is 2, display slots 2 to 7 take values 2 to 7, and the loop
				// stops at slot 8, the arrow row.
				for (int i = cols; i < displayArraySize - cols && allValuesCursor + i - cols < allValues.Length; i += 1) {
	                displayArray[i] = allValues[allValuesCursor + i - cols];
	            }
			} else {
				for (int i = 0; i < displayArraySize && allValuesCursor + i < allValues.Length; i += 1) {
	                displayArray[i] = allValues[allValuesCursor + i];
	            }
			}

            // This calls TextTable's version on purpose; this class's own SetEntryValues would
            // call SetValuesAtCursor again and recurse.
            base.SetEntryValues(displayArray);
		}
	}
}
