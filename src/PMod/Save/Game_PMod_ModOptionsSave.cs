using System;
using System.Collections.Generic;
using System.Linq;
using PMod.Category;
using PMod.Splits;
using UnityEngine;

namespace PMod.Save
{
	public class ModOptionsSaveData
	{
		//	general
		public bool runInBackground = false;
		public bool spawnCousins = false;
		public bool spawnPresents = false;
		public bool showKing1stMessages = false;
		public bool showInGameSplits = true;
		public bool alwaysResetRng = false;
		/// <summary>
		/// -1 is the default for both music selections.
		/// </summary>
		public int bgm = -1;
		public int overworldBgm = -1;

		//	pmod
		public TIMER_FORMAT_TAG timerFormat = TIMER_FORMAT_TAG.HUNDREDTHS;
		public CATEGORY_GROUP_TAG categoryGroup = CATEGORY_GROUP_TAG.SPEED_ANYPCT;
		public COUSIN_TAG cousin = COUSIN_TAG.PRINCE;
		public KATAMARI_MODEL_TAG katamariModel = KATAMARI_MODEL_TAG.DEFAULT;
		public PRESENT_TAG presentA = PRESENT_TAG.NONE;
		public PRESENT_TAG presentB = PRESENT_TAG.NONE;
		public List<CATEGORY_GROUP_TAG> enabledCategoryGroups = new List<CATEGORY_GROUP_TAG>();
		public int recentScoresShown = 5;
		public SPLITS_COLL_TAG splitsCollection = SPLITS_COLL_TAG.SWIRL_SIZES;

		/// <summary>
		/// Gets a field in this class by the specified option tag.
		/// </summary>
		/// <param name="tag">The tag of the field.</param>
		/// <returns>An integer representing the value of the field.</returns>
		public int GetField(OPTION_TAG tag)
		{
			switch (tag)
			{
				case (OPTION_TAG.RUN_IN_BG):
					// Booleans become 1 or 0 so every option fits one int-valued interface.
					return Convert.ToInt32(runInBackground);
				case (OPTION_TAG.SPAWN_COUSINS):
					return Convert.ToInt32(spawnCousins);
				case (OPTION_TAG.SPAWN_PRESENTS):
					return Convert.ToInt32(spawnPresents);
				case (OPTION_TAG.KING_1ST_MSG):
					return Convert.ToInt32(showKing1stMessages);
				case (OPTION_TAG.INGAME_SPLITS):
					return Convert.ToInt32(showInGameSplits);
				case (OPTION_TAG.ALWAYS_RESET_RNG):
					return Convert.ToInt32(alwaysResetRng);
				case (OPTION_TAG.TIMER_FORMAT):
					return (int)timerFormat;
				case (OPTION_TAG.CATEGORY_GROUP):
					return (int)categoryGroup;
				case (OPTION_TAG.COUSIN):
					return (int)cousin;
				case (OPTION_TAG.KATAMARI_MODEL):
					return (int)katamariModel;
				case (OPTION_TAG.PRESENT_A):
					return (int)presentA;
				case (OPTION_TAG.PRESENT_B):
					return (int)presentB;
				case (OPTION_TAG.BGM):
					return bgm;
				case (OPTION_TAG.OVERWORLD_BGM):
					return overworldBgm;
				// Tags without a case read as 0 and are ignored by SetField.
				default:
					return 0;
			}
		}

		/// <summary>
		/// Sets a field in this class to the value specified by its option tag.
		/// </summary>
		/// <param name="tag">The tag of the field.</param>
		/// <param name="value">The value of the field to set to.</param>
		public void SetField(OPTION_TAG tag, int value)
		{
			switch (tag)
			{
				case (OPTION_TAG.RUN_IN_BG):
					// Any nonzero value sets true; only 0 gives false.
					runInBackground = Convert.ToBoolean(value);
					break;
				case (OPTION_TAG.SPAWN_COUSINS):
					spawnCousins = Convert.ToBoolean(value);
					break;
				case (OPTION_TAG.SPAWN_PRESENTS):
					spawnPresents = Convert.ToBoolean(value);
					break;
				case (OPTION_TAG.KING_1ST_MSG):
					showKing1stMessages = Convert.ToBoolean(value);
					break;
				case (OPTION_TAG.INGAME_SPLITS):
					showInGameSplits = Convert.ToBoolean(value);
					break;
				case (OPTION_TAG.ALWAYS_RESET_RNG):
					alwaysResetRng = Convert.ToBoolean(value);
					break;
				case (OPTION_TAG.TIMER_FORMAT):
					// Enum casts keep any int, even one outside the enum's defined values.
					timerFormat = (TIMER_FORMAT_TAG)value;
					break;
				case (OPTION_TAG.CATEGORY_GROUP):
					categoryGroup = (CATEGORY_GROUP_TAG)value;
					break;
				case (OPTION_TAG.COUSIN):
					cousin = (COUSIN_TAG)value;
					break;
				case (OPTION_TAG.KATAMARI_MODEL):
					katamariModel = (KATAMARI_MODEL_TAG)value;
					break;
				case (OPTION_TAG.PRESENT_A):
					presentA = (PRESENT_TAG)value;
					break;
				case (OPTION_TAG.PRESENT_B):
					presentB = (PRESENT_TAG)value;
					break;
				case (OPTION_TAG.BGM):
					bgm = value;
					break;
				case (OPTION_TAG.OVERWORLD_BGM):
					overworldBgm = value;
					break;
			}
		}

		/// <summary>
		/// Toggles a category group.
		///
		/// Returns a boolean indicating whether or not the category group was
		/// <strong>added</strong>.
		///
		/// Returns null if the toggle is redundant (we are attempting to toggle
		/// off the category group when it is the only one currently selected).
		/// </summary>
		/// <param name="tag">The tag of the category group to toggle for.</param>
		/// <returns>
		/// Returns a boolean indicating whether or not the category group was
		/// added.
		///
		/// Returns null if the toggle is redundant.
		/// </returns>
		public bool? ToggleCategoryGroup(CATEGORY_GROUP_TAG tag)
		{
			//	distinct
			enabledCategoryGroups = enabledCategoryGroups.Distinct().ToList();

			// An empty list adds the tag and reports it as added.
			if (enabledCategoryGroups.Count == 0)
			{
				//	theoretically shouldn't happen since a category group will always be
				//	enabled on startup, but worth handling just in case
				enabledCategoryGroups.Add(tag);
				return true;
			}
			else if (enabledCategoryGroups.Count == 1 && enabledCategoryGroups[0] == tag)
			{
				return null;
			}
			else
			{
				// Duplicates were removed above, so Remove clears the tag fully.
				var index = enabledCategoryGroups.FindIndex(t => t == tag);
				var add = index < 0;
				if (add)
				{
					enabledCategoryGroups.Add(tag);
				}
				else
				{
					enabledCategoryGroups.Remove(tag);
				}
				return add;
			}
		}
	}

	internal class ModOptionsSave : SingletonMonoBehaviour<ModOptionsSave>
	{
		readonly XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;
		readonly EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;

		public ModOptionsSave()
		{
			//	sanitization (experience migration)
			var data = saveFile.saveData.modOptions;
			// A count of zero or less becomes 1 so at least one recent score is shown.
			if (data.recentScoresShown <= 0)
			{
				data.recentScoresShown = 1;
			}

			var eventId = this.GetType().ToString();
			// Subscribes under the type name as its listener id.
			eventBus.On(MOD_OPTIONS_EVENT.MOD_OPTIONS_CHANGED, eventId, 0, new Action<ModOptionsSaveData>(OnModOptionsChanged));
		}

		void OnModOptionsChanged(ModOptionsSaveData modOptions)
		{
			Application.runInBackground = modOptions.runInBackground;

			//	check for any bad data that might have wormed its way into the
			//	config
			if (modOptions.enabledCategoryGroups.Count == 0)
			{
				//	mutate OG instance so that game doesn't die
				modOptions.enabledCategoryGroups.Add(CATEGORY_GROUP_TAG.SPEED_ANYPCT);
			}
		}
	}
}
