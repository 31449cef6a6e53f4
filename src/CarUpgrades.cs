/*
 * Holds the inspector-edited catalogue of cars and upgrades, one array per kind. Each item carries
 * a price, style points, thumbnails and the milestone that unlocks it. Subclasses add what a kind
 * changes: a material, model, texture, clips, particles or performance stats. GetUpgrades maps
 * each UpgradeType to its array, so item indices match the ones that car configs and
 * CarUpgradesConfig store.
 */
using UnityEngine;
using System;

// Holds information about all possible upgrades (cars, spoilers, etc.)

public class CarUpgrades : MonoBehaviour
{
    [Serializable]
    public class BuyableItem
    {
        public int price;
        public int stylePoints;
        public Texture2D thumbTex, thumbTexLocked;
        /// <summary>
        /// CarUpgradesConfig keeps an item Locked while the current milestone is below this value.
        /// </summary>
        public int unlockMilestone;
    }

    [Serializable]
    public class PerformanceBuyableItem : BuyableItem
    {
        public float performancePower = 0.3f;
        public float performanceHandling = 0.3f;
        public float performanceBreaks = 0.3f;
    }

    [Serializable]
    public class Car : PerformanceBuyableItem
    {
        public string name;
        public GameObject model, decalMesh;
        public Texture2D defaultDecal;
    }

    [Serializable]
    public class ColorBuyableItem : BuyableItem
    {
        public Color buttonColor;
    }

    [Serializable]
    public class ColorUpgrade : ColorBuyableItem
    {
        public Material material;
    }

    [Serializable]
    public class ModelUpgrade : BuyableItem
    {
        public GameObject model;
    }

    [Serializable]
    public class TextureUpgrade : BuyableItem
    {
        public Texture2D texture;
    }

    [Serializable]
    public class SoundUpgrade : BuyableItem
    {
        public AudioClip[] sounds;
    }

    [Serializable]
    public class ParticleUpgrade : ColorBuyableItem
    {
        public GameObject particles;
        public Color color = Color.white;
    };

    /// <summary>
    /// Each value sizes and indexes arrays in CarUpgradesConfig and CarCustomization, and its name
    /// forms the key its saved states are stored under, so renaming a value changes where those
    /// states are read from.
    /// </summary>
    public enum UpgradeType 
    {
        BodyColors, //always first - owned actually with price
        WindowColors,
        RimColors,
        Rims,
        Spoilers,
        UserDecals,
        ExhaustSound,
        TireSmoke,
        Performance
    }

    public static int GetUpgradeTypeCount()
    {
        return Enum.GetValues(typeof (UpgradeType)).Length;
    }
    
    public Car[] cars;
    public ColorUpgrade[] bodyColors;
    public ColorUpgrade[] windowColors;
    public ColorUpgrade[] rimColors;
    public ModelUpgrade[] rims;
    public ModelUpgrade[] spoilers;
    public TextureUpgrade[] userDecals;
    /// <summary>
    /// Plain textures picked by sponsor id rather than buyable items, so they have no UpgradeType
    /// and no stored state.
    /// </summary>
    public Texture2D[] sponsorDecals;
    public SoundUpgrade[] exhaustSounds;
    public ParticleUpgrade[] tireSmokes;
    public PerformanceBuyableItem[] performanceUpgrades;

    void Awake()
    {
        Debug.LogError("This object should not be created as an instace - use reference to prefab instead", this);
    }

    /// <summary>
    /// Returns null with an error only for a value outside the enum; callers that iterate
    /// Enum.GetValues never pass one.
    /// </summary>
    public BuyableItem[] GetUpgrades(UpgradeType type)
    {
        switch (type)
        {
            case UpgradeType.BodyColors: return bodyColors;
            case UpgradeType.WindowColors: return windowColors;
            case UpgradeType.RimColors: return rimColors;
            case UpgradeType.Rims: return rims;
            case UpgradeType.Spoilers: return spoilers;
            case UpgradeType.UserDecals: return userDecals;
            case UpgradeType.ExhaustSound: return exhaustSounds;
            case UpgradeType.TireSmoke: return tireSmokes;
            case UpgradeType.Performance: return performanceUpgrades;
            default:
                Debug.LogError("Unknown UpgradeType: " + type);
                return null;
        }
    }
}
