/*
 * On category change or mission hover, shows the category's mono image for the URSA or TAURUS
 * mission in the overworld dialog, hiding the dialog when the category has none. Nothing changes
 * while no mission is hovered.
 */
using UnityEngine;

namespace PMod.Overworld 
{
	class MonoTextureManager
	{
		PModOverworld overworld = PModOverworld.Instance;
		EventBus eventBus = EventBus.Instance;

		public MonoTextureManager()
		{
			string id = this.GetType().ToString();
			eventBus.On(RUN_ID_EVENT.OVERWORLD_CATEGORY_CHANGE, id, 0, SetActiveMonoTexture);
			eventBus.On(RUN_ID_EVENT.OVERWORLD_MISSION_HOVER, id, 0, SetActiveMonoTexture);
		}

		private void SetActiveMonoTexture(RunID runId)
		{
			SetMonoTexture(runId.category, runId.mission);
		}

		private void SetMonoTexture(Category.CATEGORY_TAG categoryTag, DefineEnum.GAMEINFO_MIS mission)
		{
			if (overworld.HoveredMission() == null)
			{
				return;
			}

			// Other missions leave both the texture and the dialog as they were.
			if (mission == DefineEnum.GAMEINFO_MIS.URSA || mission == DefineEnum.GAMEINFO_MIS.TAURUS)
			{
				UICommon uiCommon = overworld.startsMover._uiCommon;
				PMod.Category.AbstractCategory category = Category.CategoryHelper.GetCategoryInstance(categoryTag);
				Texture monoTexture = category.GetRImageMonoTexture(mission);
				bool textureFound = monoTexture != null;
				if (textureFound)
				{
					uiCommon._rImage_mono.texture = monoTexture;
				}
				// When no texture is found the old texture stays assigned, but the dialog is
				// hidden so it is not seen.
				uiCommon._go_dialog.SetActive(textureFound);
			}
		}
	}
}
