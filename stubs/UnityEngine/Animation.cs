// Stand-in for the Unity engine (UnityEngine): Animator parameters and Animation (no state machine runs).
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Behaviour
{
    [SerializeField] private float m_Speed = 1;
    private readonly Dictionary<int, float> floats = new();
    private readonly Dictionary<int, int> ints = new();
    private readonly Dictionary<int, bool> bools = new();
    private readonly Dictionary<int, float> layerWeights = new();

    public float speed { get => m_Speed; set => m_Speed = value; }

    // For the host: how often Update(deltaTime) was called by code, and its last delta.
    public int UpdateCount { get; private set; }
    public float LastUpdateDelta { get; private set; }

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
    public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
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
    public void SetInteger(int id, int value) => ints[id] = value;
    public int GetInteger(string name) => GetInteger(StringToHash(name));
    public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;
    public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;
    public float GetLayerWeight(int layer) => layerWeights.TryGetValue(layer, out float w) ? w : layer == 0 ? 1 : 0;

    public void Update(float deltaTime)
    {
        LastUpdateDelta = deltaTime;
        UpdateCount++;
    }
}

public struct AnimatorStateInfo
{
    public AnimatorStateInfo(string name, string tag = "", float normalizedTime = 0, float length = 1)
    {
        shortNameHash = Animator.StringToHash(name);
        fullPathHash = Animator.StringToHash("Base Layer." + name);
        tagHash = Animator.StringToHash(tag);
        this.normalizedTime = normalizedTime;
        this.length = length;
    }

    public int shortNameHash { get; }
    public int fullPathHash { get; }
    public int tagHash { get; }
    public float normalizedTime { get; }
    public float length { get; }

    public bool IsName(string name)
    {
        int h = Animator.StringToHash(name);
        return h == shortNameHash || h == fullPathHash;
    }

    public bool IsTag(string tag) => Animator.StringToHash(tag) == tagHash;
}

public class Animation : Behaviour
{
    private string playing;

    public bool isPlaying => playing != null;
    public bool Play(string animation)
    {
        playing = animation;
        return true;
    }
    public bool IsPlaying(string name) => playing != null && playing == name;
    public void Stop() { playing = null; }
}
