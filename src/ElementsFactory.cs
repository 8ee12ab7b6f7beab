/*
 * Turns three integer codes (material, shape and size) into a prefab path under Prefab/Elements
 * and loads that prefab through Resources.Load. GetElements picks a per-material method. That
 * method picks the shape and appends a size suffix from GetStringSize. Balls take no size suffix.
 * An unknown material or shape returns null, and so does a path that Resources.Load cannot resolve
 * to a GameObject.
 */
using UnityEngine;

public class ElementsFactory : MonoBehaviour {
	/// <summary>
	/// The size, material and shape constant groups reuse the same values (SMALL, GLASS and BALL
	/// are all 0), so the meaning of a code comes only from which argument it is passed as.
	/// </summary>
	public const int SMALL = 0;
	public const int MEDIUM = 1;
	public const int LARGE = 2;
	public const int EXTRA_LARGE = 3;
	
	public const int GLASS = 0;
	public const int STONE = 1;
	public const int WOOD = 2;
	
	public const int BALL = 0;
	public const int COLUMN = 1;
	public const int CUBE = 2;
	public const int TRIANGLE = 3;
	public const int TRIANGLE_L = 4;
	public const int TRIANGLE_R = 5;
	
	/// <summary>
	/// For example, GetElements(STONE, CUBE, LARGE) with values 1, 2, 2 goes to GetStoneElement,
	/// which loads "Prefab/Elements/Stone/CubeStoneLarge".
	/// </summary>
	public GameObject GetElements(int material, int type, int size){
		if(material == GLASS){
			return GetGlassElement(type, size);
		}else if(material == STONE){
			return GetStoneElement(type, size);
		}else if(material == WOOD){
			return GetWoodElement(type, size);
		}
		return null; 
	}
	
	private GameObject GetGlassElement(int type, int size){
		switch (type) {
		// The size argument is not used for balls, so every size loads the same ball prefab.
		case BALL:
			return Resources.Load("Prefab/Elements/Glass/BallGlass") as GameObject;
		case COLUMN:
			return Resources.Load("Prefab/Elements/Glass/ColumnGlass"+GetStringSize(size)) as GameObject;
		case CUBE:
			return Resources.Load("Prefab/Elements/Glass/CubeGlass"+GetStringSize(size)) as GameObject;
		case TRIANGLE:
			return Resources.Load("Prefab/Elements/Glass/TriangleGlass"+GetStringSize(size)) as GameObject;
		case TRIANGLE_L:
			return Resources.Load("Prefab/Elements/Glass/TriangleLeftGlass"+GetStringSize(size)) as GameObject;
		case TRIANGLE_R:
			return Resources.Load("Prefab/Elements/Glass/TriangleRightGlass"+GetStringSize(size)) as GameObject;
		default:
			return null;
		}
	}
	
	private GameObject GetStoneElement(int type, int size){
		switch (type) {
		case BALL:
			return Resources.Load("Prefab/Elements/Stone/BallStone") as GameObject;
		case COLUMN:
			return Resources.Load("Prefab/Elements/Stone/ColumnStone"+GetStringSize(size)) as GameObject;
		case CUBE:
			return Resources.Load("Prefab/Elements/Stone/CubeStone"+GetStringSize(size)) as GameObject;
		case TRIANGLE:
			return Resources.Load("Prefab/Elements/Stone/TriangleStone"+GetStringSize(size)) as GameObject;
		case TRIANGLE_L:
			return Resources.Load("Prefab/Elements/Stone/TriangleLeftStone"+GetStringSize(size)) as GameObject;
		case TRIANGLE_R:
			return Resources.Load("Prefab/Elements/Stone/TriangleRightStone"+GetStringSize(size)) as GameObject;
		default:
			return null;
		}
	}
	
	private GameObject GetWoodElement(int type, int size){
		switch (type) {
		case BALL:
			return Resources.Load("Prefab/Elements/Wood/BallWood") as GameObject;
		case COLUMN:
			return Resources.Load("Prefab/Elements/Wood/ColumnWood"+GetStringSize(size)) as GameObject;
		case CUBE:
			return Resources.Load("Prefab/Elements/Wood/CubeWood"+GetStringSize(size)) as GameObject;
		case TRIANGLE:
			return Resources.Load("Prefab/Elements/Wood/TriangleWood"+GetStringSize(size)) as GameObject;
		case TRIANGLE_L:
			return Resources.Load("Prefab/Elements/Wood/TriangleLeftWood"+GetStringSize(size)) as GameObject;
		case TRIANGLE_R:
			return Resources.Load("Prefab/Elements/Wood/TriangleRightWood"+GetStringSize(size)) as GameObject;
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Codes 0 to 3 give a suffix. Any other value gives an empty suffix, so the path ends right
	/// after the shape and material name, for example "CubeGlass".
	/// </summary>
	private string GetStringSize(int size){
		switch(size){
		case EXTRA_LARGE:
			return "ExtraLarge";
		case LARGE:
			return "Large";
		case MEDIUM:
			return "Medium";
		case SMALL:
			return "Small";
		default:
			return string.Empty;
		}
	}
}
