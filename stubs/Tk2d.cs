// Stand-in for 2D Toolkit (sprites): plain sprite components over one shared sprite collection; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of the collection.</summary>
public class tk2dSpriteDefinition
{
    public string name;
}

/// <summary>
/// The one sprite collection every sprite shares: a name gets an id the first time it is used, so an
/// id copied from one sprite to another shows the same definition.
/// </summary>
public static class tk2dSpriteCollection
{
    static readonly List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>();
    static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

    /// <summary>Id of the name, registering it when unknown.</summary>
    public static int GetId(string name)
    {
        if (!ids.TryGetValue(name, out int id))
        {
            id = defs.Count;
            defs.Add(new tk2dSpriteDefinition { name = name });
            ids.Add(name, id);
        }
        return id;
    }

    /// <summary>Definition of the id, or null when no sprite has that id.</summary>
    public static tk2dSpriteDefinition Get(int id)
    {
        return id >= 0 && id < defs.Count ? defs[id] : null;
    }
}

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public int spriteId { get; set; }

    /// <summary>Shows the named sprite (registered in the shared collection if new).</summary>
    public bool SetSprite(string spriteName)
    {
        spriteId = tk2dSpriteCollection.GetId(spriteName);
        return true;
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return tk2dSpriteCollection.Get(spriteId);
    }

    /// <summary>Every sprite is one unit square at scale one: bounds centred on the object, size = scale.</summary>
    public Bounds GetUntrimmedBounds()
    {
        return new Bounds(transform.position, scale);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>2D Toolkit camera; it sits on a Unity Camera.</summary>
[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
}
