// Stand-in for the Unity engine (UnityEngine): coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    public override bool keepWaiting => !predicate();
}

public sealed class Coroutine : YieldInstruction
{
    internal static readonly List<Coroutine> all = new();
    static int tick;   // counts the host's coroutine passes
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string methodName;
    internal bool done;
    Coroutine waiter;
    object wait;
    int kind, frame, yieldTick;   // kind: 0 after Update, 1 fixed step, 2 end of frame, 3 on another coroutine
    float wake;

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
    {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (!owner.go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner, routine = routine, methodName = name };
        all.Add(c);
        c.Advance();   // runs synchronously up to the first yield
        return c;
    }

    internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which) =>
        all.ForEach(c => c.done |= ReferenceEquals(c.owner, owner) && which(c));

    internal static void Run(int kind)
    {
        tick++;
        foreach (var c in all.ToArray()) if (!c.done && c.kind == kind && c.Ready()) c.Advance();
        all.RemoveAll(c => c.done);
    }

    bool Ready() => kind != 0 ? yieldTick < tick : Time.frameCount > frame
        && (wait is WaitForSeconds ? Time.time >= wake : !(wait is CustomYieldInstruction ci) || !KeepWaiting(ci));

    bool KeepWaiting(CustomYieldInstruction ci)
    {
        try { return ci.keepWaiting; }
        catch (Exception e) { EngineHost.LogCaught(e); Finish(); return true; }
    }

    void Advance()
    {
        while (!done)
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception ex) { EngineHost.LogCaught(ex); more = false; }
            if (!more || done || owner.destroyed) { Finish(); return; }
            wait = routine.Current;
            frame = Time.frameCount;
            yieldTick = tick;
            kind = wait is WaitForFixedUpdate ? 1 : wait is WaitForEndOfFrame ? 2 : 0;
            if (wait is WaitForSeconds w) wake = Time.time + w.seconds;
            // A custom instruction or a nested routine that is already over does not wait.
            var ok = wait is CustomYieldInstruction ci ? !KeepWaiting(ci)
                : wait is Coroutine co ? !WaitFor(co) : wait is IEnumerator e && !WaitFor(Start(owner, e, null));
            if (!ok) return;
        }
    }

    bool WaitFor(Coroutine co)
    {
        if (co == null || co.done) return false;
        co.waiter = this;
        kind = 3;
        return true;
    }

    void Finish()
    {
        done = true;
        var w = waiter;
        waiter = null;
        if (w != null && !w.done) w.Advance();
    }
}
