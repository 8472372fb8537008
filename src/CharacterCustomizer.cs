/*
 * Applies a chosen material id to an actor's body renderers and, when the change starts locally,
 * sends that id over the network. Each renderer is wrapped in a RenderingObject, a
 * ScriptableObject that remembers the renderer's starting material and shadow mode, so temporary
 * overrides from ChangeMaterials can be undone by ResetMaterials. The public entry points run
 * FindComponents once, lazily. FindComponents reads the actor id and type from CharacterStats and
 * registers the listed renderers. ApplyCharacterMods then resolves the material from
 * customMaterials for characters, or from ItemsStatsContainer for other actors, and pushes it to
 * every controllable wrapper.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCustomizer : MonoBehaviour
{
    /// <summary>
    /// Transforms whose Renderer is registered in FindComponents; the first one also supplies the
    /// fallback material for DefaultMaterialMesh.
    /// </summary>
    public List<Transform> renderers;

    private RenderingObject ro;

    private CharacterStats cs;

    private NetworkAgent na;

    [SerializeField]
    private Material defaultMaterialMesh;

    /// <summary>
    /// Incremented once per RenderingObject created; serialized so the count shows in the
    /// inspector.
    /// </summary>
    [SerializeField]
    private int matcount;

    /// <summary>
    /// Returns the material last resolved by SetDefaultBodyMaterial; before one is resolved it
    /// reads the first listed renderer's material, which gives that renderer its own instance, and
    /// an empty renderers list makes the indexer throw.
    /// </summary>
    public Material DefaultMaterialMesh
    {
        get
        {
            if (defaultMaterialMesh != null)
            {
                return defaultMaterialMesh;
            }

            return renderers[0].GetComponent<Renderer>().material;
        }
    }

    /// <summary>
    /// Indexed by material id and used only for Character actors; a missing or null entry keeps the
    /// previous body material.
    /// </summary>
    public List<Material> customMaterials = new List<Material>();

    /// <summary>
    /// One wrapper per registered renderer, owned by this component and destroyed in OnDestroy.
    /// </summary>
    private List<RenderingObject> _renderingObjects = new List<RenderingObject>();

    //-1 for sure to activate
    private int activeMaterialId = -1;

    /// <summary>
    /// Set by FindComponents from the actor type and selects which unlock table SetCharacterMods
    /// reads.
    /// </summary>
    private ItemUnlocksData.ItemType itemType;
    /// <summary>
    /// colorId holds the shader id of "_Color", which each RenderingObject uses to tint line
    /// renderers; actorId is copied from CharacterStats.
    /// </summary>
    private int actorId = 0, materialId = 0, colorId = 0;


    private ModStatsModel materialTypeModel;

    private ItemUnlocksData.ModType materialType;

    private bool componentsFound;
    private bool changeMatAfterInit;
    /// <summary>
    /// Holds the value for the renderer currently being registered only, not one value per
    /// renderer.
    /// </summary>
    private bool isLineRend;

    /// <summary>
    /// Local path: reads the saved material id for this actor from the unlock data that matches its
    /// item type, applies it, and broadcasts it if a NetworkAgent exists. For ItemType.None,
    /// materialId keeps its previous value, which starts at 0.
    /// </summary>
    public void SetCharacterMods()
    {
        if (!componentsFound)
        {
            FindComponents();
        }

        switch (itemType)
        {

            case ItemUnlocksData.ItemType.Character:
                materialId = ItemUnlocksData.GetCharacterData(actorId).mt;
                break;
            case ItemUnlocksData.ItemType.Drone:
                materialId = ItemUnlocksData.GetDroneData(actorId).mt;
                break;
            case ItemUnlocksData.ItemType.Vehicle:
                materialId = ItemUnlocksData.GetVehicleData(actorId).mt;
                break;
            default:
                break;
        }

        ApplyCharacterMods(materialId);

        if (na != null)
        {
            na.SendSetCharacterDataRPC(materialId);
        }
    }

    /// <summary>
    /// Same as SetCharacterMods, but the caller passes the id instead of it being read from unlock
    /// data; the id is stored and then broadcast.
    /// </summary>
    public void SetCharacterMaterial(int _materialId)
    {
        if (!componentsFound)
        {
            FindComponents();
        }

        materialId = _materialId;

        ApplyCharacterMods(materialId);

        if (na != null)
        {
            na.SendSetCharacterDataRPC(materialId);
        }
    }

    /// <summary>
    /// Receiving side of the broadcast: it applies the id without sending it again, so a received
    /// id is not re-sent. The parameter shadows the materialId field, so the stored field stays
    /// unchanged.
    /// </summary>
    public void SetCharacterModsRemote(int materialId)
    {
        if (!componentsFound)
        {
            FindComponents();
        }

        ApplyCharacterMods(materialId);
    }

    private void ApplyCharacterMods(int materialId)
    {
        SetDefaultBodyMaterial(materialId);
    }

    /// <summary>
    /// activeMaterialId starts at -1, so the first call goes through even with id 0; after that, a
    /// repeated id returns early.
    /// </summary>
    public void SetDefaultBodyMaterial(int _modId)
    {
        if (_modId == activeMaterialId)
        {
            return;
        }
        // Characters pick from customMaterials, and the bounds check keeps the old material for an
        // out-of-range id; for example, id 3 with three entries changes nothing. Other actor types
        // ask ItemsStatsContainer for the mod matching this item, actor and material type.
        if (cs.actorType == CharacterStats.ActorType.Character)
        {
            if (customMaterials.Count > _modId && customMaterials[_modId] != null)
            {
                defaultMaterialMesh = customMaterials[_modId];

            }


        }
        else
        {
            materialTypeModel = ItemsStatsContainer.GetModsStats(itemType, actorId, materialType, _modId);

            if (materialTypeModel != null)
            {
                defaultMaterialMesh = materialTypeModel.material;
            }
        }

        // Recorded even when no material was found, so calling again with the same id does not
        // retry the lookup.
        activeMaterialId = _modId;

        // Only renderers registered as controllable follow the body material; a null
        // defaultMaterialMesh makes each of them fall back to its own initial material.
        for (int i = 0; i < _renderingObjects.Count; i++)
        {
            if (_renderingObjects[i].matManContollable)
            {
                _renderingObjects[i].SetDefaultMaterial(defaultMaterialMesh);
            }
        }
    }

    /// <summary>
    /// Temporary override for every wrapped renderer, controllable or not; ResetMaterials undoes it
    /// by restoring each wrapper's default material and original shadow mode.
    /// </summary>
    public void ChangeMaterials(Material mat, bool forceDisableShadows)
    {
        for (int i = 0; i < _renderingObjects.Count; ++i)
        {
            _renderingObjects[i].ChangeMaterial(mat, forceDisableShadows);
        }
    }

    /// <summary>
    /// Writes straight to the listed renderers without updating the wrappers' stored defaults, so a
    /// later ResetMaterials or SetDefaultBodyMaterial overwrites this change.
    /// </summary>
    public void ChangeMaterialsSimple(Material _material)
    {
        for (var i = 0; i < renderers.Count; ++i)
        {
            renderers[i].GetComponent<Renderer>().material = _material;
        }
    }

    public void ResetMaterials()
    {
        for (int i = 0; i < _renderingObjects.Count; ++i)
        {
            _renderingObjects[i].ResetMaterial();
        }
    }

    /// <summary>
    /// Null renderers are ignored. The duplicate check runs only when matManContollable is false,
    /// so controllable registrations are always added.
    /// </summary>
    public void AddRenderersToCollection(bool matManContollable, Renderer renderer)
    {
        if (renderer == null)
        {
            return;
        }

        if (matManContollable == false)
        {
            for (var i = 0; i < _renderingObjects.Count; i++)
            {
                if (_renderingObjects[i].myRend == renderer)
                {
                    //такой рендерер уже учтен 
                    return;
                }
            }
        }

        matcount++;

        RenderingObject ro = ScriptableObject.CreateInstance<RenderingObject>();

        // Line renderers are tinted through their color gradient instead of by a material swap;
        // see RenderingObject.SetDefaultMaterial.
        isLineRend = renderer.GetComponent<LineRenderer>() != null;

        ro.Initialize(matManContollable, renderer, null, colorId, isLineRend);

        _renderingObjects.Add(ro);
    }

    /// <summary>
    /// Must run before any material call. CharacterStats on the same object is dereferenced
    /// immediately, while NetworkAgent may be absent and is null-checked at each use.
    /// </summary>
    void FindComponents()
    {
        na = GetComponent<NetworkAgent>();

        cs = GetComponent<CharacterStats>();

        colorId = Shader.PropertyToID("_Color");



        actorId = cs.actorId;

        for (var i = 0; i < renderers.Count; i++)
        {
            AddRenderersToCollection(true, renderers[i].GetComponent<Renderer>());

        }



        // Default actors use weapon material mods with ItemType.None; any other actor type leaves
        // both fields at their initial enum values.
        switch (cs.actorType)
        {
            case CharacterStats.ActorType.Character:
                materialType = ItemUnlocksData.ModType.CharacterMaterial;
                itemType = ItemUnlocksData.ItemType.Character;
                break;
            case CharacterStats.ActorType.Drone:
                materialType = ItemUnlocksData.ModType.DroneMaterial;
                itemType = ItemUnlocksData.ItemType.Drone;
                break;
            case CharacterStats.ActorType.Vehicle:
                materialType = ItemUnlocksData.ModType.VehicleMaterial;
                itemType = ItemUnlocksData.ItemType.Vehicle;
                break;
            case CharacterStats.ActorType.Default:
                materialType = ItemUnlocksData.ModType.WeaponMaterial;
                itemType = ItemUnlocksData.ItemType.None;
                break;

            default:
                break;
        }
        componentsFound = true;

    }

    /// <summary>
    /// The wrappers come from ScriptableObject.CreateInstance and are not part of the scene
    /// hierarchy, so they are destroyed explicitly here.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < _renderingObjects.Count; i++)
        {
            Destroy(_renderingObjects[i]);
        }
        _renderingObjects.Clear();
    }




}
/// <summary>
/// Wraps one Renderer: it remembers the renderer's first material and shadow mode, holds the
/// current default material, and applies temporary overrides on top of it.
/// </summary>
public class RenderingObject : ScriptableObject
{
    /// <summary>
    /// The material the renderer had at Initialize, used whenever SetDefaultMaterial receives null.
    /// </summary>
    private Material initialMaterial;
    /// <summary>
    /// The current default material, which ResetMaterial restores after an override.
    /// </summary>
    private Material myMataterial;

    public Renderer myRend;

    /// <summary>
    /// The shadow mode at Initialize, restored after an override that forced shadows off.
    /// </summary>
    UnityEngine.Rendering.ShadowCastingMode scm;
    public bool isLineRend;
    public bool matManContollable;

    private LineRenderer lineRenderer;

    private Color laserSightColor;
    private Gradient gradient;
    private int colorId;

    /// <summary>
    /// Reading rend.material gives the renderer its own material instance, which becomes both the
    /// initial and the current default material.
    /// </summary>
    public void Initialize(bool _matManContollable, Renderer rend, Material defaultMaterial, int _colorId, bool _isLineRend = false)
    {
        myRend = rend;
        myMataterial = myRend.material;
        initialMaterial = myMataterial;
        colorId = _colorId;

        isLineRend = _isLineRend;

        scm = myRend.shadowCastingMode;

        matManContollable = _matManContollable;

        if (isLineRend)
        {
            lineRenderer = rend.GetComponent<LineRenderer>();
        }

        // The gradient must exist before SetDefaultMaterial runs, because that method reuses it
        // for line renderers.
        gradient = new Gradient();
        SetDefaultMaterial(initialMaterial);
    }

    /// <summary>
    /// With forceDisableShadows false, the saved shadow mode is restored instead of the current one
    /// being kept.
    /// </summary>
    public void ChangeMaterial(Material mat, bool forceDisableShadows)
    {


        myRend.material = mat;
        myRend.shadowCastingMode = forceDisableShadows ? UnityEngine.Rendering.ShadowCastingMode.Off : scm;


    }

    public void ResetMaterial()
    {


        myRend.material = myMataterial;
        myRend.shadowCastingMode = scm;
    }

    /// <summary>
    /// For a line renderer the material itself is not assigned. Its _Color is copied into a two-key
    /// gradient that is fully opaque up to 95% of the line and fades to transparent at the end. A
    /// material without _Color leaves the gradient unchanged.
    /// </summary>
    public void SetDefaultMaterial(Material _material)
    {
        if (_material == null)
        {
            myMataterial = initialMaterial;
        }
        else
        {
            myMataterial = _material;
        }

        if (isLineRend)
        {
            if (myMataterial.HasProperty(colorId))
            {
                laserSightColor = myMataterial.GetColor(colorId);
                gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(laserSightColor, 0.0f), new GradientColorKey(laserSightColor, 1.0f) },
                                    new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.95f), new GradientAlphaKey(0.0f, 1.0f) });

                lineRenderer.colorGradient = gradient;
            }

        }
        else
        {
            myRend.material = myMataterial;
        }

    }


}
