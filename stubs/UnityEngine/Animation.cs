// Stand-in for the Unity engine (UnityEngine): Animator parameters and Animation (no state machine runs).
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Behaviour
{
    private readonly Dictionary<int, float> floats = new();
    private readonly Dictionary<int, int> ints = new();
    private readonly Dictionary<int, bool> bools = new();
    private readonly Dictionary<int, float> layerWeights = new();

    // FNV-1a over the name's characters.
    public static int StringToHash(string name)
    {
        uint h = 2166136261;
        foreach (char c in name ?? "")
        {
            h ^= c;
            h *= 16777619;
        }
        return (int)h;
    }

    public void SetTrigger(string name) => SetTrigger(StringToHash(name));
    public void SetTrigger(int id) => bools[id] = true;
    public void ResetTrigger(int id) => bools[id] = false;
    public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
    public void SetBool(int id, bool value) => bools[id] = value;
    public bool GetBool(string name) => GetBool(StringToHash(name));
    public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;
    public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
    public void SetFloat(int id, float value) => floats[id] = value;
    public float GetFloat(string name) => GetFloat(StringToHash(name));
    public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0;
    public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
    public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;
    public float GetLayerWeight(int layer) => layerWeights.TryGetValue(layer, out float w) ? w : layer == 0 ? 1 : 0;

    // Steps the state machine, which this stand-in doesn't run.
    public void Update(float deltaTime) { }
}

public struct AnimatorStateInfo
{
    public AnimatorStateInfo(string tag)
    {
        tagHash = Animator.StringToHash(tag);
    }

    public int tagHash { get; }

    public bool IsTag(string tag) => Animator.StringToHash(tag) == tagHash;
}

public class Animation : Behaviour
{
    private string playing;

    /// <summary>
    /// Always returns true and keeps the name as playing until the next Play, whereas Unity's
    /// returns false when there is no such clip and stops a clip at its end.
    /// </summary>
    public bool Play(string animation)
    {
        playing = animation;
        return true;
    }
    public bool IsPlaying(string name) => playing != null && playing == name;
}
