/*
 * Builds the scene on load by adding prefabs as children of this object. The "Menu" level gets
 * only the menu; other levels also get the track, skidmarks and car, plus one crowd sound source
 * per CrowdSpot. The car starts at the first point of the "FollowTheLine" curve. AddUniqueChild
 * reuses an object that already has the prefab's name. Start hands the "CarModel" object found in
 * Awake to CubemapSettings.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public GameObject menuPrefab;
	public GameObject mainPrefab;
	public GameObject animationPrefab;
	public GameObject soundPrefab;
	public GameObject ground;
	public GameObject skidmarks;
	public GameObject car;
	public GameObject localization;
	public GameObject crowdSource;
	public GameObject fpsCounter;
	
	GameObject carModel;
	GameObject carGO;
	
	void Awake()
	{
		transform.localPosition = Vector3.zero;
		
		AddUniqueChild(animationPrefab);
		AddUniqueChild(soundPrefab);
		
		if(Application.loadedLevelName == "Menu")
		{			
			AddUniqueChild(menuPrefab);
		}
		else	
		{	
			AddUniqueChild(localization);
			AddUniqueChild(mainPrefab);			
		
			var go = AddUniqueChild(ground);
			AddUniqueChild(skidmarks);
			carGO = AddUniqueChild(car);
			
			// Copies the prefab's own position and scale onto the ground instance.
			go.transform.position = ground.transform.position;
			go.transform.localScale = ground.transform.localScale;
			
			Curve curve = GameObject.Find("FollowTheLine").GetComponent<Curve>();
			// The car starts at the first curve point at height 0.5, facing the second point, so
			// the curve needs at least two points.
			Transform skip = curve.points[0];
			
			Transform next = curve.points[1];
			
			Vector3 pos = skip.transform.position;
			pos.y = 0.5f;
			
			carGO.transform.position = pos;
			carGO.transform.rotation = Quaternion.LookRotation(next.transform.position - skip.transform.position);
			
			CrowdSpot[] spots = FindSceneObjectsOfType(typeof(CrowdSpot)) as CrowdSpot[];
			GameObject crowdgo = new GameObject("CrowdSources");
			// Crowd sources are grouped under one "CrowdSources" object parented here.
			crowdgo.transform.parent = transform;
			
			foreach(CrowdSpot spot in spots){
				GameObject src = NGUITools.AddChild(crowdgo, crowdSource);
				src.transform.position = spot.transform.position;
			}
			
			StartSelectedGame startGame = Utils.FindSceneObject<StartSelectedGame>(true);
			if(startGame != null)
				startGame.OnLevelInitialized();
		}
		
		carModel = GameObject.Find("CarModel");
		Object[] cameras = FindSceneObjectsOfType(typeof(UICamera));
		// Turns off multi-touch on every UICamera found.
		foreach(UICamera cam in cameras)
			cam.allowMultiTouch = false;
	}
	
	void Start() {
		var cubemapSettings = Utils.FindSceneObject<CubemapSettings>();
		cubemapSettings.Init(carModel);
	}
	
	/// <summary>
	/// The analytics session ends on pause and starts again on resume.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if(pause) {
			Analytics.EndSession();
		} else {
			Analytics.StartSession();
		}
	}
	
	GameObject AddUniqueChild(GameObject prefab) {
		// Looks up the name across the whole scene, so any object with that name is returned in
		// place of a new instance.
		GameObject existing = GameObject.Find(prefab.name);
		if (existing != null)
			return existing;
		else
			return NGUITools.AddChild(gameObject, prefab);
	}
	
	public GameObject GetCar(){
		return carGO;
	}
}
