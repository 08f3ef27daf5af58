/*
 * Tags an object with one of ten surface material categories, chosen through TypeOfMaterial.
 */
using UnityEngine;

public class MaterialType : MonoBehaviour {
	// Public -------------------------------------------------------------------
	[System.Serializable]
	public enum MaterialTypeEnum
	{
		Plaster,
		Metall,
		Folliage,
		Rock,
		Wood,
		Brick,
		Concrete,
		Dirt,
		Glass,
		Water
	}

	public MaterialTypeEnum TypeOfMaterial;
}
