using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public interface Future<A> {
    /// <summary>The value once the future has completed successfully.</summary>
    Option<A> pureValue { get; }
    void onComplete(Action<Try<A>> action);
    void onSuccess(Action<A> action);
    Future<B> flatMap<B>(Fn<A, Future<B>> mapper);
  }

  public interface Promise<A> {
    void completeSuccess(A value);
  }

  public class FutureImpl<A> : Future<A>, Promise<A> {
    readonly List<Action<Try<A>>> listeners = new List<Action<Try<A>>>();
    Option<Try<A>> result = F.none<Try<A>>();

    public Option<A> pureValue {
      get {
        var value = F.none<A>();
        result.each(t => t.voidFold(v => value = F.some(v), e => {}));
        return value;
      }
    }

    public void completeSuccess(A value) {
      if (result.isDefined) throw new InvalidOperationException("Future is already complete: " + result);
      var t = new Try<A>(value);
      result = F.some(t);
      foreach (var listener in listeners) listener(t);
      listeners.Clear();
    }

    public void onComplete(Action<Try<A>> action) {
      if (result.isDefined) result.each(action); else listeners.Add(action);
    }

    public void onSuccess(Action<A> action) { onComplete(t => t.voidFold(action, e => {})); }

    public Future<B> flatMap<B>(Fn<A, Future<B>> mapper) {
      return Future.a<B>(p => onSuccess(a => mapper(a).onSuccess(p.completeSuccess)));
    }

    public override string ToString() { return $"Future({result})"; }
  }

  public static class Future {
    public static Future<A> successful<A>(A value) {
      var f = new FutureImpl<A>();
      f.completeSuccess(value);
      return f;
    }

    public static Future<A> a<A>(Action<Promise<A>> body) {
      var f = new FutureImpl<A>();
      body(f);
      return f;
    }
  }

  public static class ASync {
    /// <summary>Runs the action after the given seconds of game time, on the behaviour's coroutine.</summary>
    public static Coroutine WithDelay(float seconds, MonoBehaviour behaviour, Action action) {
      return behaviour.StartCoroutine(delayed(seconds, action));
    }

    static IEnumerator delayed(float seconds, Action action) {
      yield return new WaitForSeconds(seconds);
      action();
    }
  }
}
