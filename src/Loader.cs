/*
 * Every scene change goes through the Loading scene, which reads its target from the PlayerPrefs
 * key sceneName. The two sub-menus load the main menu scene instead and record themselves in
 * currentScene.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{	
	
	public static string currentScene = null;
	
	public const string SCENE_MAIN_MENU = "MainMenu";
	public const string SCENE_MAIN_MENU_LOCATION = "MainMenuLocation";
	public const string SCENE_MAIN_MENU_LEVEL = "MainMenuLevel";
	public const string SCENE_GAME = "Game";
	
	public static void Load(string sceneName) {
		if(sceneName.Equals(SCENE_MAIN_MENU_LEVEL) || sceneName.Equals(SCENE_MAIN_MENU_LOCATION)) {
			PlayerPrefs.SetString("sceneName", SCENE_MAIN_MENU);
			currentScene = sceneName;
		} else {
			PlayerPrefs.SetString("sceneName", sceneName);
		}
        
		Application.LoadLevel("Loading");
	}
}
