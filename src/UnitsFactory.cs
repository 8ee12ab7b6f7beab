/*
 * Maps a player unit type id to a prefab loaded from Resources under Prefab/Units/Our/, using the
 * name from ConvertTypeToString.
 */
using UnityEngine;

public class UnitsFactory : MonoBehaviour
{
    public const int FROG = 0;
    public const int MOSQUITO = 1;
    public const int SHRIMP = 2;
    public const int SNAKE = 3;
    public const int TURTLE = 4;


    public GameObject[] ourUnits;

    public GameObject GetUnit(int type)
	{
        // Ids above TURTLE give null, and SHRIMP, for example, loads Prefab/Units/Our/Shrimp. A
        // prefab missing at that path also yields null through the as cast.
        if(type <= TURTLE)
            return Resources.Load("Prefab/Units/Our/" + ConvertTypeToString(type)) as GameObject;
        
		return null;
    }

    private string ConvertTypeToString(int type) {
        switch(type) {
            case FROG:
                return "Frog";
            case MOSQUITO:
                return "Mosquito";
            case SHRIMP:
                return "Shrimp";
            case SNAKE:
                return "Snake";
            case TURTLE:
                return "Turtle";
            default:
                return string.Empty;
        }
    }
}
