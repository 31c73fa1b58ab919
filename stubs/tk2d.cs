// Stand-in for the 2D Toolkit plug-in (tk2dSprite, tk2dAnimatedSprite, tk2dTextMesh, tk2dButton).
// Art is missing: a sprite collection is a blank placeholder holding a name and the sprite names asked of it,
// and a placeholder animation clip is one frame long.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : UnityEngine.Object
{
    public List<string> spriteNames = new List<string>();
    public tk2dSpriteCollectionData(string name) { this.name = name; }
}

public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData("Placeholder");
    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public int GetSpriteIdByName(string spriteName)
    {
        int id = Collection.spriteNames.IndexOf(spriteName);
        if (id >= 0) return id;
        Collection.spriteNames.Add(spriteName);
        return Collection.spriteNames.Count - 1;
    }

    public string CurrentSpriteName { get { return spriteId < Collection.spriteNames.Count ? Collection.spriteNames[spriteId] : spriteId.ToString(); } }
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
    public AnimationCompleteDelegate animationCompleteDelegate;
    public string clipName = "Default";
    public bool loop = true;
    public bool isPlaying;
    int playedFrame;

    public void Play() { Play(clipName); }

    public void Play(string clip)
    {
        clipName = clip;
        isPlaying = true;
        playedFrame = 0;
    }

    public void Stop() { isPlaying = false; }

    void Update()
    {
        if (!isPlaying || loop) return;
        if (++playedFrame < 2) return;
        isPlaying = false;
        if (animationCompleteDelegate != null) animationCompleteDelegate(this, 0);
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public string committedText = string.Empty;
    public Vector3 scale = Vector3.one;
    public TextAnchor anchor;

    public void Commit() { committedText = text; }
}

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = string.Empty;

    // Its renderer is on; a button without one is shown by its object alone.
    public bool Shown { get { return renderer == null || renderer.enabled; } }

    // The host's touch: the message goes out only while the button is enabled and shown.
    public bool Press()
    {
        if (!enabled || !Shown || !gameObject.activeInHierarchy || !targetObject) return false;
        targetObject.SendMessage(messageName);
        return true;
    }
}
