// Stand-in for 2D Toolkit (sprites): sprite and clip ids by name from one shared collection and one shared
// animation library, color/scale state, bounds from the transform; animated sprites advance their clip in Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class tk2dSystem
{
    public static string CurrentPlatform = "1x";
}

public class tk2dBaseSprite : MonoBehaviour
{
    static readonly List<string> spriteNames = new List<string>();
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;
    // Host side: the sprite's size in pixels at scale one (no sprite collection data is loaded).
    public Vector2 spriteSize = new Vector2(64f, 64f);

    public int GetSpriteIdByName(string name)
    {
        int id = spriteNames.IndexOf(name);
        if (id < 0)
        {
            spriteNames.Add(name);
            id = spriteNames.Count - 1;
        }
        return id;
    }

    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

    public Bounds GetBounds()
    {
        Vector3 s = transform.lossyScale;
        return new Bounds(transform.position, new Vector3(Math.Abs(spriteSize.x * scale.x * s.x), Math.Abs(spriteSize.y * scale.y * s.y), 0f));
    }

    public virtual void MakePixelPerfect() { scale = Vector3.one; }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationFrame
{
}

// A clip plays once when its name holds "Splat", "Out" or "Hide" (blood splats, fires burning out, shields
// hiding); every other clip loops. Tests may change loop, fps and frames.
public class tk2dSpriteAnimationClip
{
    public string name;
    public float fps = 15f;
    public bool loop;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[8];

    public tk2dSpriteAnimationClip(string name)
    {
        this.name = name;
        loop = !(name.Contains("Splat") || name.Contains("Out") || name.Contains("Hide"));
        for (int i = 0; i < frames.Length; i++)
            frames[i] = new tk2dSpriteAnimationFrame();
    }
}

public class tk2dSpriteAnimation
{
    internal static readonly tk2dSpriteAnimation library = new tk2dSpriteAnimation();
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public int GetClipIdByName(string name)
    {
        int id = Array.FindIndex(clips, c => c.name == name);
        if (id < 0)
        {
            Array.Resize(ref clips, clips.Length + 1);
            id = clips.Length - 1;
            clips[id] = new tk2dSpriteAnimationClip(name);
        }
        return id;
    }
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public tk2dSpriteAnimation anim = tk2dSpriteAnimation.library;
    public int clipId;
    int current = -1;
    float time;
    bool paused;

    public bool Playing { get { return current >= 0; } }

    public int GetClipIdByName(string name) { return anim.GetClipIdByName(name); }

    public void Play() { Play(clipId); }

    // Playing the clip that is already running keeps it going rather than restarting it.
    public void Play(int id)
    {
        if (id == current && !paused)
            return;
        PlayFromFrame(id, 0);
    }

    public void PlayFromFrame(int id, int frame)
    {
        if (id < 0 || id >= anim.clips.Length)
            return;
        clipId = current = id;
        time = frame / anim.clips[id].fps;
        paused = false;
    }

    public void Pause() { paused = true; }
    public void Resume() { paused = false; }

    public void Stop()
    {
        current = -1;
        paused = false;
    }

    void Update()
    {
        if (current < 0 || paused)
            return;
        var clip = anim.clips[current];
        time += Time.deltaTime;
        float length = clip.frames.Length / clip.fps;
        if (time < length)
            return;
        if (clip.loop && length > 0f)
            time %= length;
        else
            Stop();
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    const float CharWidth = 16f, LineHeight = 32f;
    public string text = "";
    public Color color = Color.white;

    // Rebuilds the mesh in 2D Toolkit; nothing is drawn here.
    public void Commit() { }

    public Vector2 GetMeshDimensionsForString(string str)
    {
        int lines = 0, widest = 0;
        foreach (var line in (str ?? "").Split('\n'))
        {
            lines++;
            widest = Math.Max(widest, line.Length);
        }
        return new Vector2(widest * CharWidth, lines * LineHeight);
    }
}

public class tk2dButton : MonoBehaviour
{
}
