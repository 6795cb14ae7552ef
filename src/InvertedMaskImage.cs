using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image {

	/// <summary>
	/// Flipping the stencil comparison to NotEqual draws this image only outside the mask.
	/// </summary>
	public override Material materialForRendering
	{
		get{
			// Copies the base material so the change does not alter the shared one; a new copy is
			// made on each get.
			var parentMaterial = new Material(base.materialForRendering);
			parentMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
			return parentMaterial;
		}
    }
}
