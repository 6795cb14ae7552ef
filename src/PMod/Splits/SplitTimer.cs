/*
 * Drives in-game splits from game events: on physics start it looks up the run's split conditions
 * and saved comparison times, on each physics tick it tests only the next unmet condition, and on
 * physics stop it saves the splits recorded so far. After each split it shows the difference from
 * the comparison in a HUD text made on HUD start. SplitTimes keeps recorded splits in order, and
 * SplitCondition subclasses decide when a split fires and how its delta is measured.
 */
using System.Collections.Generic;
using PMod.Score;
using PMod.Overworld;
using PMod.Gameplay;
using PMod.Debug;
using PMod.Save;
using PMod.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace PMod.Splits
{
	public class SplitTimer : SingletonMonoBehaviour<SplitTimer> {
		private GlobalWork gWork = GlobalWork.Instance;
		private EventBus eventBus = EventBus.Instance;
		private UIHelper ui = UIHelper.Instance;
		private XmlSaveFile saveFile = XmlSaveFile.Instance;
		private PModGameplay gameplay = PModGameplay.Instance;
		private PModOverworld overworld = PModOverworld.Instance;
		private SplitConditionsDB splitConditionsDB = SplitConditionsDB.Instance;
		private SplitsSave splitsSave = SplitsSave.Instance;

		public RunID runId;
		public SplitCondition[] conditions;
		public SplitTimes comparison;
		public SplitTimes active;

		private bool running;

		private int deltaFramesShown = 0;
		private const int MAX_DELTA_FRAMES_SHOWN = 120;
		private int lastDeltaFrames;

		private Text textTimeDelta;

		public SplitTimer () {
			string nm = this.GetType ().ToString ();

			eventBus.On(VOID_EVENT.GAME_HUD_START, nm, 0, InitTextTimeDelta);
			eventBus.On(VOID_EVENT.GAME_PHYSICS_START, nm, 0, OnGamePhysicsStart);
			eventBus.On(VOID_EVENT.GAME_PHYSICS_TICK, nm, 0, OnGamePhysicsTick);
			eventBus.On(VOID_EVENT.GAME_PHYSICS_STOP, nm, 0, OnGamePhysicsStop);
		}

		private void OnGamePhysicsStart()
		{
			splitsSave.ResetLastComparison();

			// check if we have splits we want to use
			var tag = overworld.ActiveSplitsCollectionTag();
			running = false;
			runId = gameplay.ActiveRunID();
			conditions = splitConditionsDB.GetSplitConditions(tag, runId);
			// With no conditions for this run, running stays false and active is null, so ticks do
			// nothing and stop saves nothing.
			if (conditions != null)
			{
				// load saved splits if possible
				running = true;
				lastDeltaFrames = 0;
				comparison = splitsSave.GetSavedSplits(runId);
				active = new SplitTimes(runId);
			}
			else
				active = null;
		}

		public void OnGamePhysicsTick()
		{
			if (!running) { return; }

			// check if text items are destroyed before accessing them - due to hack, they may have been destroyed by
			// HUDController.Deactivate
			if (textTimeDelta == null)
			{
				running = false;
				return;
			}

			UpdateDeltaText();

			// At most one split is taken per tick, always the condition whose index equals the
			// number of splits already recorded.
			if (running && conditions[NextSplitIdx()].ConditionMet())
			{
				OnSplit();
			}
		}

		private void OnGamePhysicsStop()
		{
			running = false;

			// Saving happens whether or not every split was reached, together with the run's end
			// state.
			if (active != null && splitsSave != null) {
				splitsSave.RecordSplitTimes (active, gameplay.CurrentRunState ());
			}
		}

		private void OnSplit()
		{
			int idx = NextSplitIdx();
			var time = gameplay.CurrentGameTime();
			active.Split(conditions[idx].id, time);

			if (ShouldShowDeltas())
			{
				textTimeDelta.enabled = true;
				deltaFramesShown = 0;
				// The text is re-enabled and its timer reset even when no delta is available, so
				// the previous text shows again.
				int? delta = ComputeDelta(idx);
				if (delta.HasValue)
				{
					int value = delta.Value;
					// The flag is set when the new delta is below the last one shown, e.g. 30 then
					// 10 frames; lastDeltaFrames restarts at 0 at each physics start.
					bool behind = value < lastDeltaFrames;
					lastDeltaFrames = value;
					textTimeDelta.text = PModStrings.ConvertFramesToDelta(value, behind);
				}
			}

			// After the last condition is met the timer stops, which keeps the next tick from
			// indexing past the end of conditions.
			if (NextSplitIdx() > LastSplitIdx())
			{
				running = false;
			}
		}

		private void UpdateDeltaText()
		{
			if (textTimeDelta.isActiveAndEnabled)
			{
				deltaFramesShown++;
				// Counting restarts at each split, so the text is hidden on the 121st tick after
				// it.
				if (deltaFramesShown > MAX_DELTA_FRAMES_SHOWN)
				{
					textTimeDelta.enabled = false;
				}
			}
		}
		
		private int NextSplitIdx()
		{
			return active.splits.Count;
		}

		private int LastSplitIdx()
		{
			return conditions.Length - 1;
		}

		private int? ComputeDelta(int splitIdx)
		{
			var currentTime = active?.GetTime(splitIdx);
			var comparisonTime = comparison?.GetTime(splitIdx);

			// There is no delta when either side lacks a split at this index, for example when the
			// saved comparison is null or has fewer splits.
			return currentTime != null && comparisonTime != null 
				? conditions[splitIdx].ComputeDelta(active.splits[splitIdx].time, comparison.splits[splitIdx].time) 
				: null as int?;
		}

		public void InitTextTimeDelta()
		{
			Transform parent = gWork.manGame.hudController.transform.Find("GameTimer");
			Text hourMinuteText = gWork.textTimeTarget[1];
			
			if (ShouldShowDeltas())
			{
				gWork.textTimeTarget[0].GetComponent<Animator>().enabled = false;
				gWork.textTimeTarget[1].GetComponent<Animator>().enabled = false;
			}
			
			GameObject textDeltaGameObject = new GameObject("DeltaText");
			textDeltaGameObject.transform.parent = parent;

			// The delta text copies the style of the second target-time text and stays disabled
			// until the first split.
			textTimeDelta = textDeltaGameObject.AddComponent<Text>();
			ui.CopyTextProps(hourMinuteText, textTimeDelta);
			textTimeDelta.alignment = TextAnchor.MiddleRight;
			textTimeDelta.enabled = false;

			textTimeDelta.transform.position = new Vector3(320.2f, -1979f, hourMinuteText.transform.position.z);

			Shadow shadow = textDeltaGameObject.AddComponent<Shadow>();
			shadow.effectColor = new Color(0f, 0f, 0f, 1f);
			shadow.effectDistance = new Vector2(2f, -4f);
		}
		
		public bool ShouldShowDeltas()
		{
			return saveFile.saveData.modOptions.showInGameSplits;
		}
	}

	public class SplitTimes
	{
		public static readonly int UNRECORDED_TIME = -1;
		public static int LINES = 4;

		public RunID runId;
		public List<Split> splits;

		public SplitTimes() {}

		public SplitTimes(RunID runId)
		{
			this.runId = runId;
			this.splits = new List<Split>();
		}

		public SplitTimes(RunID runId, IEnumerable<Split> splits)
		{
			this.runId = runId;
			this.splits = splits.ToList();
		}

		public SplitTimes(RunID runId, string[] ids, GameTime[] times)
		{
			var splits = new List<Split>();
			for (int i = 0; i < ids.Length; i++)
			{
				// times must be at least as long as ids or the indexing throws; extra times are
				// ignored.
				splits.Add(new Split { id = ids[i], time = times[i] });
			}
			this.runId = runId;
			this.splits = splits;
		}

		public void Split(string id, GameTime time)
		{
			splits.Add(new Split { id = id, time = time});
		}

		public string GetId(int idx)
		{
			return idx < splits.Count && idx >= 0 ? splits[idx].id : null;
		}

		public GameTime GetTime(int idx)
		{
			return idx < splits.Count && idx >= 0 ? splits[idx].time : null;
		}

		public GameTime FinalTime()
		{
			// Last() throws on an empty split list, so both this and ComparableTo need at least
			// one split.
			return splits.Last().time;
		}

		public bool ComparableTo(SplitTimes other)
		{
			return runId.Equals(other.runId) && other.splits.Last().id == splits.Last().id;
		}

		public static SplitTimes FromLines(string[] lines)
		{
			// Expects three lines: the run line, tab-separated split ids, then tab-separated times
			// in GameTime.ToString form; an unreadable time becomes null, and an unrecognised run
			// line gives a null result.
			var runId = RunID.FromSplitsLine(lines[0]);
			var splits = runId == null ? null : new SplitTimes(
				runId,
				lines[1].Split('\t').ToArray(),
				lines[2].Split('\t').Select<string, GameTime>(new System.Func<string, GameTime>(GameTime.FromString)).ToArray()
			);
			return splits;
		}
	}

	public abstract class SplitCondition
	{
		protected static PModGameplay gameplay = PModGameplay.Instance;

		public string id;
		public COMPARISON comparison = COMPARISON.IGT;

		public abstract bool ConditionMet();

		public int ComputeDelta(GameTime currentTime, GameTime comparisonTime)
		{
			// Measures by IGT frames unless the condition uses CONTROL, e.g. IGT 3600 against 3500
			// gives 100.
			switch (comparison) {
			case COMPARISON.IGT:
				return currentTime.Delta(comparisonTime);
			case COMPARISON.CONTROL:
				return currentTime.ControlDelta(comparisonTime);
			default:
				return currentTime.Delta(comparisonTime);
			}
		}
	}

	public class SizeSplit : SplitCondition
	{
		public float cm; // diameter for a total object size. This should be a floor, but let's not overanalyze it.

		public SizeSplit(float cm, COMPARISON comparison = COMPARISON.IGT)
		{
			this.cm = cm;
			this.comparison = comparison;

			id = PModStrings.CmToString((int)System.Math.Floor(cm));
		}

		public override bool ConditionMet()
		{
			return gameplay.CurrentDiameterCm() >= cm;
		}
	}
}
