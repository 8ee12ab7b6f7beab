/*
 * Loads a hill prefab from Prefab/Elements/Hill by joining a shape prefix with a size suffix. An
 * unknown shape returns null.
 */
using UnityEngine;

public class HillsFactory : MonoBehaviour {
	public const int SMALL = 0;
	public const int MEDIUM = 1;
	public const int LARGE = 2;
	/// <summary>
	/// The shape codes reuse the values 0 to 3 of the size codes and are told apart only by their
	/// argument position.
	/// </summary>
	public const int LEFT = 0;
	public const int RIGHT = 1;
	public const int CENTER = 2;
	public const int FULL = 3;

	/// <summary>
	/// For example, GetHill(CENTER, MEDIUM), which is (2, 1), loads
	/// "Prefab/Elements/Hill/HillSquareMedium".
	/// </summary>
	public GameObject GetHill(int type, int size){
		switch (type) {
		case LEFT:
			return Resources.Load("Prefab/Elements/Hill/HillLeft"+ConvertSizeToString(size)) as GameObject;
		case RIGHT:
			return Resources.Load("Prefab/Elements/Hill/HillRight"+ConvertSizeToString(size)) as GameObject;
		case CENTER:
			return Resources.Load("Prefab/Elements/Hill/HillSquare"+ConvertSizeToString(size)) as GameObject;
		case FULL:
			return Resources.Load("Prefab/Elements/Hill/HillFull"+ConvertSizeToString(size)) as GameObject;
		default:
			return null;
		}
	}

	/// <summary>
	/// Sizes outside 0 to 2 give an empty suffix.
	/// </summary>
	private string ConvertSizeToString(int size){
		switch(size){
		case SMALL:
			return "Small";
		case MEDIUM:
			return "Medium";
		case LARGE:
			return "Large";
		default:
			return string.Empty;
		}
	}
}
