using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface IObservable<A> {
    void subscribe(Action<A> onEvent);
  }

  public class Observable<A> : IObservable<A> {
    readonly List<Action<A>> subscribers = new List<Action<A>>();

    public virtual void subscribe(Action<A> onEvent) { subscribers.Add(onEvent); }

    protected void submit(A a) {
      foreach (var subscriber in subscribers.ToArray()) subscriber(a);
    }
  }

  public class Subject<A> : Observable<A> {
    public void push(A a) { submit(a); }
  }

  /// <summary>A value that tells its subscribers when it changes; subscribe also gives the current one.</summary>
  public interface IRxVal<A> : IObservable<A> {
    A value { get; }
  }

  public class RxRef<A> : Observable<A>, IRxVal<A> {
    A _value;

    public RxRef(A value) { _value = value; }

    public A value {
      get { return _value; }
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public override void subscribe(Action<A> onEvent) {
      base.subscribe(onEvent);
      onEvent(_value);
    }
  }

  public static class RxRef {
    public static RxRef<A> a<A>(A value) { return new RxRef<A>(value); }
  }
}
