/*
 * Builds and restyles the car shown in the customization scene from the upgrade catalogue and the
 * active car's config. SetCar swaps the model under the car's "CarModel" attach point. InitCar
 * then runs one update delegate per upgrade type, and each delegate reads its chosen index from
 * carConfig and swaps models, materials, smoke or engine clips. Paint, window and rim materials
 * are copied per renderer and get a decal texture that a temporary orthographic camera renders
 * into combinedDecals. Ownership goes through the CarUpgradesConfig singleton, and reflection
 * cubemaps are reapplied after each change because replaced models and materials arrive without
 * them.
 */
using System;
using UnityEngine;

public class CarCustomization : MonoBehaviour
{
    /// <summary>
    /// Name of the attach point under car that holds the spoiler; UpdateBodyColor clears decals
    /// from every renderer below it.
    /// </summary>
    private const string kSpoilerControl = ":ctr__spoiler";
    /// <summary>
    /// Shader texture property on car materials that receives the combined decal render.
    /// </summary>
    private const string kDecalMap = "_decal_map";
    /// <summary>
    /// Decal mesh parts are moved to this layer so the decal camera, whose culling mask has only
    /// bit 31 set, renders nothing else.
    /// </summary>
    private const int kDecalLayer = 31;

    public bool customizeAudioAndSmoke = true;
    public CarUpgrades carUpgrades;
    public GameObject car;
    private GameObject carInstance;
    private CarVisualizer carVisualizer;
    private CarAudio carAudio;
    private CubemapSettings cubemapSettings;
    public PlayerConfig playerInfo;
    public CarUpgradesConfig carUpgradesConfig;
    private CarConfig carConfig;
    public Material lockedMaterial;
    /// <summary>
    /// Index into carUpgrades.cars of the car being shown, which can differ from the saved selected
    /// car while browsing.
    /// </summary>
    internal int activeCarIndex;
    /// <summary>
    /// Static, so the intro movie plays once per run even if this component is created again.
    /// </summary>
    private static bool s_introVideoPlayed = false;

    // Optimisation - store decals and assign them to rendered object instead of using separate camera layer
    private RenderTexture combinedDecals;  // combined decals

    // *** Upgrade delegates ***

    private delegate void UpdateUpgradeDelegate();
    /// <summary>
    /// Indexed by UpgradeType value and sized from the enum count; Awake fills every slot, and
    /// InitCar calls them all.
    /// </summary>
    private static UpdateUpgradeDelegate[] updateUpgradeDelegates = new UpdateUpgradeDelegate[CarUpgrades.GetUpgradeTypeCount()];


    public CarConfig GetCarConfig()
    {
        return carConfig;
    }

    /// <summary>
    /// Returns the items offered for a type plus each item's index into the full catalogue array,
    /// which is the index carConfig stores and SetUpgrade takes.
    /// </summary>
    public void GetCurrentCarUpgrades(CarUpgrades.UpgradeType type, out CarUpgrades.BuyableItem[] upgrades, out int[] upgradeIndices)
    {
        if (type == CarUpgrades.UpgradeType.Spoilers)
        {
            // The first cars.Length spoilers line up with the cars by index, and only the active
            // car's entry is offered, followed by all the rest: with 3 cars and 5 spoilers, car 1
            // gets indices [1, 3, 4].
            upgrades = new CarUpgrades.BuyableItem[carUpgrades.spoilers.Length - carUpgrades.cars.Length + 1];
            upgradeIndices = new int[upgrades.Length];
            upgradeIndices[0] = activeCarIndex;
            upgrades[0] = carUpgrades.spoilers[upgradeIndices[0]];
            for (int i = 0; i < upgrades.Length - 1; i++)
            {
                upgradeIndices[i + 1] = carUpgrades.cars.Length + i;
                upgrades[i + 1] = carUpgrades.spoilers[upgradeIndices[i + 1]];
            }
        }
        else if (type == CarUpgrades.UpgradeType.Performance)
        {
            // Entry 0 of the performance list is left out, so with 4 items the result holds
            // indices 1, 2 and 3.
            upgrades = new CarUpgrades.BuyableItem[carUpgrades.performanceUpgrades.Length - 1];
            upgradeIndices = new int[upgrades.Length];
            for (int i = 0; i < upgrades.Length; ++i)
            {
                upgradeIndices[i] = i + 1;
                upgrades[i] = carUpgrades.performanceUpgrades[i + 1];
            }
        }
        else
        {
            upgrades = carUpgrades.GetUpgrades(type);
            upgradeIndices = new int[upgrades.Length];
            for (int i = 0; i < upgradeIndices.Length; i++)
                upgradeIndices[i] = i;
        }
    }

    void Awake()
    {
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.BodyColors] = UpdateBodyColor;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.WindowColors] = UpdateWindowColor;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.RimColors] = UpdateRimColor;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.Rims] = UpdateRims;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.Spoilers] = UpdateSpoiler;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.UserDecals] = UpdateDecals;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.ExhaustSound] = UpdateExhaustSound;
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.TireSmoke] = UpdateTireSmoke;
        // Performance only changes the numbers from GetPerformanceBars, so nothing in the scene is
        // rebuilt.
        updateUpgradeDelegates[(int)CarUpgrades.UpgradeType.Performance] = UpdateNone;

        cubemapSettings = Utils.FindSceneObject<CubemapSettings>();

        playerInfo = PlayerConfig.instance;

        // The milestone is applied only when this call creates the singleton; later calls return
        // the existing instance unchanged.
        carUpgradesConfig = CarUpgradesConfig.GetInstance(carUpgrades, playerInfo.GetUnlockedMilestone());

        // With this off, carVisualizer and carAudio stay null, and UpdateTireSmoke and
        // UpdateExhaustSound return early instead of using them.
        if (customizeAudioAndSmoke)
        {
            // Setup visualizers/smoke and engine sound
            carVisualizer = GetComponent<CarVisualizer>();
            carAudio = GetComponentInChildren<CarAudio>();
        }
    }

    void Start()
    {
        if (!s_introVideoPlayed)
        {
            Handheld.PlayFullScreenMovie("Intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
            s_introVideoPlayed = true;
        }

        activeCarIndex = playerInfo.GetSelectedCar();

        SetCar(activeCarIndex);
    }

    /// <summary>
    /// carConfig must be set first, because every delegate reads its upgrade index from it, and so
    /// does UpdateDecals when SetMaterial reaches it.
    /// </summary>
    private void InitCar()
    {
        carConfig = playerInfo.GetCarConfig(activeCarIndex);
        for (int i = 0; i < updateUpgradeDelegates.Length; i++)
        {
            updateUpgradeDelegates[i]();
        }
        // Runs after all delegates so the models and materials they just replaced are the ones
        // that get cubemaps.
        cubemapSettings.SetCubemaps(carInstance);
    }

    /// <summary>
    /// Adds the stylePoints of the item chosen for each upgrade type and scales the sum by 100:
    /// chosen items worth 1 and 2, with 0 everywhere else, give 300.
    /// </summary>
    public int CalculateStylePoints()
    {
        int points = 0;
        foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
        {
            int upgrade = carConfig.GetUpgrade(type);
            points += carUpgrades.GetUpgrades(type)[upgrade].stylePoints;
        }
        return points*100;
    }

    /// <summary>
    /// Steps left or right from the shown car, wrapping at both ends. Unless all is true, it keeps
    /// stepping past cars that are not owned. If it comes back round to the shown car it stops, and
    /// SetCar rebuilds that same car.
    /// </summary>
    public void SelectNextCar(bool all, bool dirRight)
    {
        int index = SelectNextCarIndex(activeCarIndex, dirRight);
        if (!all)
        {
            while (carUpgradesConfig.GetCarState(index) != CarUpgradesConfig.State.Owned)
            {
                index = SelectNextCarIndex(index, dirRight);
                if (index == activeCarIndex)
                    break;
            }
        }

        SetCar(index);
    }

    /// <summary>
    /// With 4 cars, next from 3 gives 0 and previous from 0 gives 3.
    /// </summary>
    private int SelectNextCarIndex(int carIndex, bool next)
    {
        if (next)
            return carIndex == carUpgrades.cars.Length - 1 ? 0 : carIndex + 1;
        else
            return carIndex == 0 ? carUpgrades.cars.Length - 1 : carIndex - 1;
    }

    /// <summary>
    /// Saves currently ViewCar
    /// </summary>
    public void SelectCar()
    {
        // Browsing can show cars that are not owned; only an owned car is written back as the
        // player's selection.
        if (carUpgradesConfig.GetCarState(activeCarIndex) == CarUpgradesConfig.State.Owned)
        {
            Debug.Log("Setting selected car to: " + activeCarIndex);
            playerInfo.SetSelectedCar(activeCarIndex);
        }
    }

    public void ResetCarToSelected()
    {
        activeCarIndex = playerInfo.GetSelectedCar();
        SetCar(activeCarIndex);
    }

    /// <summary>
    /// Destroys the old model under "CarModel", instantiates the new one and reapplies every
    /// upgrade from the new car's config.
    /// </summary>
    public void SetCar(int index)
    {
        activeCarIndex = index;
        carInstance = ReplaceGameObject(carUpgrades.cars[index].model, "CarModel");
        InitCar();
    }

    public GameObject GetActiveCar()
    {
        return carInstance;
    }

    /// <summary>
    /// Re-reads carConfig through its Load and reapplies every upgrade to the current model without
    /// replacing the model.
    /// </summary>
    public void ReloadCar()
    {
        carConfig.Load();
        InitCar();
    }
    
    /// <summary>
    /// Marks the shown car owned, and also marks the item currently chosen for each upgrade type as
    /// owned. Upgrade ownership is stored per type, not per car.
    /// </summary>
    public void PurchaseCar()
    {
        carUpgradesConfig.SetCarState(activeCarIndex, CarUpgradesConfig.State.Owned);
        foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
        {
            int upgrade = carConfig.GetUpgrade(type);
            carUpgradesConfig.SetUpgradeState(type, upgrade, CarUpgradesConfig.State.Owned);
        }
    }

    /// <summary>
    /// Starts from the car's base stats and adds each performance upgrade that is owned or
    /// currently chosen; one that is both is counted once. Example: base power 0.3, owned item 1 at
    /// 0.1 and chosen item 2 at 0.2 give 0.6.
    /// </summary>
    public void GetPerformanceBars(out float powerBar, out float brakeBar, out float handlingBar)
    {
        CarUpgrades.Car car = carUpgrades.cars[activeCarIndex];

        powerBar = car.performancePower;
        brakeBar = car.performanceBreaks;
        handlingBar = car.performanceHandling;

        for (int i = 0; i < carUpgrades.performanceUpgrades.Length; i++)
        {
            if(carUpgradesConfig.GetUpgradeState(CarUpgrades.UpgradeType.Performance, i) == CarUpgradesConfig.State.Owned 
                || carConfig.GetUpgrade(CarUpgrades.UpgradeType.Performance) == i)
            {
                var item = carUpgrades.performanceUpgrades[i];
                powerBar += item.performancePower;
                brakeBar += item.performanceBreaks;
                handlingBar += item.performanceHandling;
            }
        }
    }

    /// <summary>
    /// Only the changed type's delegate runs, not all of InitCar; cubemaps are reapplied because
    /// that delegate may have brought in new models or materials.
    /// </summary>
    public void SetUpgrade(CarUpgrades.UpgradeType type, int index, bool save)
    {
        carConfig.SetUpgrade(type, index, save);
        updateUpgradeDelegates[(int)type]();
        cubemapSettings.SetCubemaps(carInstance);
    }

    private void UpdateNone()
    {
        //ignore
    }

    /// <summary>
    /// All four wheels use the same rim prefab; rim colour is reapplied because the new rims come
    /// with their prefab's materials.
    /// </summary>
    private void UpdateRims()
    {
        int rimsUpgrade = carConfig.GetUpgrade(CarUpgrades.UpgradeType.Rims);

        ReplaceWheel(carUpgrades.rims[rimsUpgrade].model, "frontLeftWheel", false);
        ReplaceWheel(carUpgrades.rims[rimsUpgrade].model, "frontRightWheel", true);
        ReplaceWheel(carUpgrades.rims[rimsUpgrade].model, "rearLeftWheel", false);
        ReplaceWheel(carUpgrades.rims[rimsUpgrade].model, "rearRightWheel", true);

        UpdateRimColor();
    }

    private void UpdateSpoiler()
    {
        int spoiler = carConfig.GetUpgrade(CarUpgrades.UpgradeType.Spoilers);
        GameObject model = carUpgrades.spoilers[spoiler].model;

        // A null model is the no-spoiler choice, so the attach point is only emptied.
        if (model == null)
        {
            ClearChildren(kSpoilerControl);
        }
        else
        {
            ReplaceGameObject(model, kSpoilerControl);
        }

        // Repaints so the new spoiler gets the body colour and has its decals cleared.
        UpdateBodyColor();
    }

    /// <summary>
    /// Instantiates the rim at the named wheel attach point and turns right-side rims 180 degrees
    /// about Y.
    /// </summary>
    private void ReplaceWheel(GameObject prefab, string name, bool right)
    {
        var wheel = ReplaceGameObject(prefab, name).transform;
        if (right)
        {
            wheel.localEulerAngles = new Vector3(0, 180, 0);
        }

        // Setting parent keeps the world pose, so the 180-degree turn carries over to each moved
        // child. The loop ends when the instance has no children left, and the empty instance
        // stays under the attach point.
        while (wheel.childCount > 0)
        {
            wheel.GetChild(0).parent = wheel.parent;
        }
    }

    /// <summary>
    /// Finds the named attach point anywhere under car, destroys everything below it and returns it
    /// for the caller to fill.
    /// </summary>
    private Transform ClearChildren(string name)
    {
        Transform attach = Utils.FindChild(car.transform, name);
        if (attach == null)
        {
            Debug.LogError("Failed to find " + name + " on car");
        }

        while (attach.childCount > 0)
        {
            var child = attach.GetChild(0);
            // DestroyImmediate is needed: Destroy is deferred to the end of the frame, so
            // childCount would not drop and the loop would never end.
            DestroyImmediate(child.gameObject);
        }
        return attach;
    }

    /// <summary>
    /// The new instance gets zero local position and rotation and unit scale, so it sits exactly on
    /// the attach point.
    /// </summary>
    private GameObject ReplaceGameObject(GameObject prefab, string name)
    {
        Transform attach = ClearChildren(name);

        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = attach;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        return go;
    }

    /// <summary>
    /// Paint materials get the combined decals. Afterwards every renderer under the spoiler attach
    /// point has its decal map cleared, so the body's decals do not show on the spoiler.
    /// </summary>
    private void UpdateBodyColor()
    {
        int colorIndex = carConfig.GetUpgrade(CarUpgrades.UpgradeType.BodyColors);
        SetMaterial(carUpgrades.bodyColors[colorIndex].material, "paint", null, false, true);

        // set no decal on spoilers etc.
        Transform attach = Utils.FindChild(car.transform, kSpoilerControl);
        Renderer[] rends = attach.GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in rends)
        {
            rend.material.SetTexture(kDecalMap, null);
        }
    }

    /// <summary>
    /// Materials starting with "windows" but not "windows_decal" get the tint without decals. The
    /// "windows_decal" ones get the same material with their own shader kept and the decals
    /// applied.
    /// </summary>
    private void UpdateWindowColor()
    {
        int colorIndex = carConfig.GetUpgrade(CarUpgrades.UpgradeType.WindowColors);

        var mat = carUpgrades.windowColors[colorIndex].material;
        SetMaterial(mat, "windows", "windows_decal", false, false);
        SetMaterial(mat, "windows_decal", null, true, true);
    }

    private void UpdateRimColor()
    {
        int rimsIndex = carConfig.GetUpgrade(CarUpgrades.UpgradeType.RimColors);

        SetMaterial(carUpgrades.rimColors[rimsIndex].material, "rim_", null, false, false);
    }

    /// <summary>
    /// Replaces every material under car whose name starts with name, and not with excludeNames, by
    /// a fresh copy of m, so the shared asset is left unchanged. keepShader restores the old
    /// material's shader, and applyDecals chooses between combinedDecals and null for kDecalMap.
    /// </summary>
    private void SetMaterial(Material m, string name, string excludeNames, bool keepShader, bool applyDecals)
    {
        // Decals are built on first use, because the first SetMaterial call comes from the
        // BodyColors delegate, before UserDecals has run.
        if(combinedDecals == null)
        {
            UpdateDecals();
        }

        Renderer[] rends = car.GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in rends)
        {
            // Edits to this array take effect only once it is assigned back, which happens only if
            // something was replaced.
            Material[] mats = rend.materials;
            bool materialReplaced = false;
      
            for(int i = 0 ; i < mats.Length; i ++)
            {
                string matName = mats[i].name;
                if (matName.StartsWith(name) && (excludeNames == null || !matName.StartsWith(excludeNames)))
                {
                    Shader s = mats[i].shader;
                    mats[i] = Instantiate(m) as Material;
                    // The old name stays as the prefix, so later calls with the same name still
                    // match this copy.
                    mats[i].name = matName + "(replaced)";
                    materialReplaced = true;
                    if (keepShader)
                    {
                        mats[i].shader = s;
                    }
                    mats[i].SetTexture(kDecalMap, applyDecals ? combinedDecals : null);
                }
            }

            if(materialReplaced)
                rend.materials = mats;
        }
    }

    /// <summary>
    /// Renders the default, user and sponsor decal layers of a throwaway copy of the car's decal
    /// mesh into combinedDecals with a one-shot camera.
    /// </summary>
    private void UpdateDecals()
    {
        if (combinedDecals == null)
        {
            // Created on the first call only; later calls redraw into the same 1024x1024 texture
            // that materials already reference.
            combinedDecals = new RenderTexture(1024, 1024, 0, RenderTextureFormat.ARGB32);
        }

        CarUpgrades.Car carUpgrade = carUpgrades.cars[activeCarIndex];

        GameObject decalMesh = Instantiate(carUpgrade.decalMesh) as GameObject;

        int decalId = carConfig.GetUpgrade(CarUpgrades.UpgradeType.UserDecals);
        int sponsorId = playerInfo.GetSponsor();

        SetupDecals(decalMesh, 1, "default_decal", carUpgrade.defaultDecal, false);
        // Decal id 0 and a negative sponsor id mean none; SetupDecals turns these into a
        // transparent layer without logging an error.
        SetupDecals(decalMesh, 2, "user_decal", decalId == 0 ? null : carUpgrades.userDecals[decalId].texture, decalId == 0);
        SetupDecals(decalMesh, 3, "sponsor_decal", sponsorId < 0 ? null : carUpgrades.sponsorDecals[sponsorId], sponsorId < 0);

        // Render all decals on same layer
        Bounds decalBounds = new Bounds(Vector3.zero, Vector3.one * 10);

        // Setup camera
        GameObject camObj = new GameObject("DecalCamera");
        Camera cam = camObj.AddComponent<Camera>();
        cam.orthographic = true;
        // The bounds are a 10-unit cube at the origin. orthographicSize is half the view height, 5
        // here, so the view covers 10 by 10 units.
        cam.orthographicSize = decalBounds.extents.z;
        // The camera sits at y 10 and pitch 90 points it straight down; near 2.5 and far 20 keep
        // the whole cube between the clip planes.
        cam.transform.localPosition = decalBounds.center + Vector3.up * (decalBounds.size.y);
        cam.transform.localEulerAngles = new Vector3(90, 180, 0);
        cam.nearClipPlane = decalBounds.size.y / 4;
        cam.farClipPlane = decalBounds.size.y * 2;
        // The value is 1 << 31, the bit for kDecalLayer.
        cam.cullingMask = -2147483648; // only the decal layer
        // Cleared to transparent, so texels with no decal come out with zero alpha.
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = Color.clear;
        cam.targetTexture = combinedDecals;
        // Renders into combinedDecals immediately, so the camera and the mesh copy can be
        // destroyed right after.
        cam.Render();

        // Cleanup
        Destroy(camObj);
        Destroy(decalMesh);
    }

    /// <summary>
    /// Moves one named child of the decal mesh to the decal layer and sets its texture. A
    /// renderQueue of 3000 + index draws default (1) under user (2) under sponsor (3), and a null
    /// texture gets a clear colour so that layer adds nothing.
    /// </summary>
    private static void SetupDecals(GameObject decalMesh, int index, string meshName, Texture2D tex, bool nullTexAccepable)
    {
        if(tex == null && !nullTexAccepable)
        {
            Debug.LogError("Decal texture is null on: " + meshName);
        }
        
        Transform t = decalMesh.transform.Find(meshName);
        if (t == null)
        {
            Debug.LogError("DecalMesh " + meshName + " doesn't contain " + meshName, decalMesh);
        }

        t.gameObject.layer = kDecalLayer;

        Material mat = t.renderer.material;
        mat.renderQueue = 3000 + index;
        mat.mainTexture = tex;

        mat.color = tex == null ? Color.clear : Color.white;
    }

    /// <summary>
    /// Replaces the smoke on each wheel with the chosen particles, tinted and drawn one queue slot
    /// later than the prefab material. The new emitter is stored on the visual so the next call can
    /// destroy it.
    /// </summary>
    private void UpdateTireSmoke()
    {
        if (!customizeAudioAndSmoke)
            return;

        int smoke = carConfig.GetUpgrade(CarUpgrades.UpgradeType.TireSmoke);
        GameObject particles = carUpgrades.tireSmokes[smoke].particles;
        Color color = carUpgrades.tireSmokes[smoke].color;

        foreach (var visuals in carVisualizer.visuals)
        {
            // The smoke of the upgrade chosen before is replaced.
            if (visuals.hasSmokes())
                Destroy(visuals.smokeEmitter.gameObject);
            GameObject smokeGameObject = Instantiate(particles) as GameObject;
            smokeGameObject.transform.parent = visuals.wheel.transform;
            smokeGameObject.transform.localPosition = Vector3.zero;
            smokeGameObject.transform.localRotation = Quaternion.identity;
            smokeGameObject.transform.localScale = Vector3.one;
            smokeGameObject.renderer.material.renderQueue = smokeGameObject.renderer.material.renderQueue + 1;
            smokeGameObject.renderer.material.color = color;

            visuals.smokeEmitter = smokeGameObject.GetComponent<ParticleEmitter>();
        }
    }

    private void UpdateExhaustSound()
    {
        if (!customizeAudioAndSmoke)
            return;

        int sound = carConfig.GetUpgrade(CarUpgrades.UpgradeType.ExhaustSound);
        AudioClip[] sounds = carUpgrades.exhaustSounds[sound].sounds;

        // The count mismatch is only logged; the clips are still assigned by index, as far as both
        // lists go.
        if (sounds.Length != carAudio.engineSfx.Count)
        {
            Debug.LogError("Invalid exhaustSounds count: " + sounds.Length);
        }

        for (int i = 0; i < sounds.Length && i < carAudio.engineSfx.Count; i++)
        {
            carAudio.engineSfx[i].sound.clip = sounds[i];
        }
    }
}
