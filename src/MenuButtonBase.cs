/*
 * Base for menu buttons that looks up the scene's MenuController on first access and caches it.
 */
using UnityEngine;

public class MenuButtonBase : MonoBehaviour {
	private MenuController menuController_;

	protected MenuController menuController {
		get {
			if(menuController_ == null) {
				menuController_ = Utils.FindSceneObject<MenuController>();
			}
			
			return menuController_;
		}
	}
}
