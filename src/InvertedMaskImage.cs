using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image {

	private Material baseMaterial;
	private Material parentMaterial;

	/// <summary>
	/// Flipping the stencil comparison to NotEqual draws this image only outside the mask.
	/// </summary>
	public override Material materialForRendering
	{
		get{
			// Copies the base material so the change does not alter the shared one; the copy is
			// kept, and made again only when the base material changes.
			if (parentMaterial == null || baseMaterial != base.materialForRendering)
			{
				if (parentMaterial != null) Destroy(parentMaterial);
				baseMaterial = base.materialForRendering;
				parentMaterial = new Material(baseMaterial);
				parentMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
			}
			return parentMaterial;
		}
    }
}
