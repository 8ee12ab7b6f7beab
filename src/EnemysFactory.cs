/*
 * Loads an enemy prefab from Prefab/Units/Enemy, named after the type code, and adds "Small" when
 * size is 0. It then writes the helmet value into the armor field of that object's
 * EnemyUnitController before returning it.
 */
using UnityEngine;

public class EnemysFactory : MonoBehaviour {
	public const int BIG_HEAD = 0;
	public const int TREE_BRAKER = 1;
	public const int TREE_SHAKER = 2;
	public const int TREX = 3;

	public GameObject GetEnemy(int type, int helmet, int size){
		// Only a size of 0 selects the Small variant, and every other size loads the plain prefab.
		if(size == 0){
			GameObject enemy = Resources.Load("Prefab/Units/Enemy/"+ConvertTypeToString(type)+"Small") as GameObject;
			enemy.GetComponent<EnemyUnitController>().armor = helmet;
			return enemy;
		}
		GameObject enemyNormal = Resources.Load("Prefab/Units/Enemy/"+ConvertTypeToString(type)) as GameObject;
		enemyNormal.GetComponent<EnemyUnitController>().armor = helmet;
		return enemyNormal;
	}

	private string ConvertTypeToString(int type){
		switch(type){
		case BIG_HEAD:
			return "Bighead";
		case TREE_BRAKER:
			return "Treebraker";
		case TREE_SHAKER:
			return "Treeshaker";
		case TREX:
			return "Trex";
		// An unknown type gives an empty name, so the path ends at the folder.
		default:
			return string.Empty;
		}
	}
}
