using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PMod.Gameplay.Noclip {
  /// <summary>
  /// The table of the mission's objects beside the noclip camera: one row an object (name, and
  /// whether it is rolled up), scrolled so that a clicked object's row is in view.
  /// </summary>
  internal class NoclipObjectList : SingletonMonoBehaviour<NoclipObjectList> {
    private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    private const int VISIBLE_ROWS = 20;

    private Rect tableRect = new Rect(Screen.width * 0.7f, Screen.height * 0.1f, Screen.width * 0.28f, Screen.height * 0.8f);
    private Vector2 scrollPos;
    private AttachableProp centeredProp;

    private List<ObjectListRow> Rows() {
      if (gWork.listProp == null) return new List<ObjectListRow>();
      return gWork.listProp.Where(prop => prop != null).Select(prop => new ObjectListRow {
        prop = prop,
        entries = new[] { PModStrings.GetLocalPropUniqueName(prop.u16MonoNameIdx), prop.IsAttachedToKatamari ? "x" : "" },
      }).ToList();
    }

    /// <summary>
    /// Whether the mouse is over the table (the screen's y runs up, the GUI's down).
    /// </summary>
    public bool IsTableHovered() {
      Vector3 mouse = Input.mousePosition;
      return tableRect.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
    }

    public void CenterOnProp(AttachableProp prop) {
      centeredProp = prop;
      int row = Rows().FindIndex(r => r.prop == prop);
      if (row >= 0) {
        float rowHeight = tableRect.height / VISIBLE_ROWS;
        scrollPos.y = Mathf.Max(0, (row - VISIBLE_ROWS / 2) * rowHeight);
      }
    }

    public void OnGUI() {
      var rows = Rows();
      float rowHeight = tableRect.height / VISIBLE_ROWS;
      var view = new Rect(0, 0, tableRect.width - 20, rows.Count * rowHeight);
      scrollPos = GUI.BeginScrollView(tableRect, scrollPos, view);
      for (int i = 0; i < rows.Count; i++) {
        string mark = rows[i].prop == centeredProp ? "> " : "";
        GUI.Label(new Rect(0, i * rowHeight, view.width, rowHeight), mark + string.Join("  ", rows[i].entries));
      }
      GUI.EndScrollView();
    }
  }
}
