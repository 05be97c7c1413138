/*
 * Reskins a display-only vehicle. An airplane ID is turned into a material through AirportManager
 * and TextureCache, then the whole transform hierarchy is walked recursively.
 */
using UnityEngine;

public class Motorcycle_Fake : MonoBehaviour {
	public void setTexture(int inTexture) {

		Material targetMaterial = TextureCache.getTexture(AirportManager.airplaneFromId(inTexture).myTextureString);

		setTexture(targetMaterial);
	}

	public void setTexture(Material inTexture) {
		setMaterialsOnSubTransforms(transform, inTexture);
	}

	static void setMaterialsOnSubTransforms(Transform inTransform, Material inMaterial) {
		// The exact type check skips SkinnedMeshRenderer and other renderer types; sharedMaterial
		// changes the material used by the renderer rather than an instance copy.
		if (inTransform.renderer != null && inTransform.renderer.GetType()==typeof(MeshRenderer)) {
			inTransform.renderer.sharedMaterial = inMaterial;
		}
		foreach (Transform subTransform in inTransform) {
			setMaterialsOnSubTransforms(subTransform, inMaterial);
		}
	}

}
