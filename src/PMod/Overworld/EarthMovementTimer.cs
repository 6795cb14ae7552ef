/*
 * Shows an on-screen seconds counter for overworld travel to the Earth planet, driven by event-bus
 * handlers registered in the constructor. Overworld start creates the hidden text, and a planet
 * change to Earth that is not flagged fastest shows it at zero and lowers the movement speed to
 * 70; any other change hides it and sets 140. EndFlyingWait then starts the clock, Update redraws
 * elapsed time while running, and EndTimer freezes the text, prefixes the mission name and flies
 * to the left planet. timerJustEnded makes the planet change handler skip once after EndTimer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PMod.Debug;
using PMod.Stats;
using PMod.UI;

namespace PMod.Overworld 
{
	class EarthMovementTimer : SingletonMonoBehaviour<EarthMovementTimer>
	{
		private StartsMover startsMover;

		UIHelper ui = UIHelper.Instance;
		EventBus eventBus = EventBus.Instance;
		PModOverworld overworld = PModOverworld.Instance;

		Text timerText;
		EARTH_MVT_MODE currentMode = EARTH_MVT_MODE.INACTIVE;
		bool timerJustEnded = false;

		/// <summary>
		/// Wall-clock start set by EndFlyingWait; Update subtracts it from DateTime.Now, so the
		/// shown value is real elapsed time, not game time.
		/// </summary>
		DateTime timerStartTime;

		public EarthMovementTimer()
		{
			string id = this.GetType().ToString();
			eventBus.On(STARTS_MOVER_EVENT.OVERWORLD_START, id, 0, OnOverworldStart);
			eventBus.On(PLANET_CHANGE_EVENT.OVERWORLD_PLANET_CHANGE, id, 0, OnOverworldPlanetChange);
		}

		public bool IsFlyingBeforeTimer()
		{
			return currentMode == EARTH_MVT_MODE.FLYING_BEFORE_TIMER;
		}

		public bool IsRunning()
		{
			return currentMode == EARTH_MVT_MODE.TIMER_ON;
		}


		// tick timer
		public void Update()
		{
			if (timerText != null && IsRunning())
			{
				timerText.text = FormatTimeSpan(DateTime.Now - timerStartTime);
			}
		}

		public void EndFlyingWait()
		{
			currentMode = EARTH_MVT_MODE.TIMER_ON;
			timerStartTime = DateTime.Now;
		}


		// stop tick and fly to the left planet
		public void EndTimer(DefineEnum.GAMEINFO_MIS mission)
		{
			timerJustEnded = true;
			currentMode = EARTH_MVT_MODE.TIMER_COMPLETED;
			// Needs timerText from OnOverworldStart. The mode is already TIMER_COMPLETED, so
			// Update stops overwriting the text and the last elapsed value stays under the mission
			// name.
			timerText.text = PModStrings.GetLocalMissionName(mission) + "\n" + timerText.text;

			if (startsMover != null)
			{
				startsMover.FlyToLeftPlanet();
			}
		}

		private void OnOverworldStart(StartsMover startsMover)
		{
			this.startsMover = startsMover;
			timerText = ui.CreateOverworldText();
			timerText.fontSize = 30;
			timerText.alignment = TextAnchor.LowerLeft;
			timerText.transform.position = ui.GetOverworldPosition(0f, 0.75f);
			timerText.verticalOverflow = VerticalWrapMode.Overflow;
			timerText.gameObject.SetActive(false);
		}

		private void OnOverworldPlanetChange(PlanetChangeEventData data)
		{
			// Ignores exactly one planet change after EndTimer, then clears the flag, so the timer
			// text and speed are left as EndTimer set them.
			if (timerJustEnded)
			{
				timerJustEnded = false;
				return;
			}

			if (data.starKind == StartsMover.STAR_KIND.EARCH && !data.fastest)
			{
				currentMode = EARTH_MVT_MODE.FLYING_BEFORE_TIMER;
				timerText.gameObject.SetActive(true);

				overworld.SetEarthMovementSpeed(70f);

				timerText.text = FormatTimeSpan(TimeSpan.Zero);
			}
			else
			{
				currentMode = EARTH_MVT_MODE.INACTIVE;
				timerText.gameObject.SetActive(false);
				overworld.SetEarthMovementSpeed(140f);
			}
		}

		private string FormatTimeSpan(TimeSpan span)
		{
			// Seconds with three decimals, e.g. 12.3456 s becomes "12.346" and TimeSpan.Zero
			// becomes "0.000".
			return span.TotalSeconds.ToString("F3");
		}
	}
}
