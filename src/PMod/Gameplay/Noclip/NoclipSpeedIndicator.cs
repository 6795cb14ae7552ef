using UnityEngine;

namespace PMod.Gameplay.Noclip {
  /// <summary>
  /// The noclip camera's speed, shown as a gauge (the ratio of the speed to its cap) while noclip
  /// is active.
  /// </summary>
  internal class NoclipSpeedIndicator : SingletonMonoBehaviour<NoclipSpeedIndicator> {
    private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    private static readonly Color GAUGE_COLOR = new Color(0.3f, 0.7f, 1f, 1f);

    private GuiGauge gauge;

    public NoclipSpeedIndicator() {
      gauge = new GuiGauge(new Rect(Screen.width * 0.05f, Screen.height * 0.9f, Screen.width * 0.2f, Screen.height * 0.03f), GAUGE_COLOR);
      gauge.text = "speed";
    }

    public void UpdateIndicatorRatio(float ratio) {
      gauge.SetGaugeRatio(ratio);
    }

    public void OnGUI() {
      if (gameplay.IsNoclipActive()) {
        gauge.OnGUI();
      }
    }
  }
}
