using System;

namespace com.beltelor.LORVARELLib.Functional {
  public delegate A Fn<A>();
  public delegate B Fn<A, B>(A a);

  public struct Unit {
    public static readonly Unit _ = new Unit();
  }

  public struct Option<A> {
    public static readonly Option<A> None = new Option<A>();

    public readonly bool isDefined;
    readonly A value;

    public Option(A value) {
      this.value = value;
      isDefined = true;
    }

    public void each(Action<A> action) { if (isDefined) action(value); }
    public A getOrElse(A orElse) { return isDefined ? value : orElse; }
    public Option<B> map<B>(Fn<A, B> mapper) { return isDefined ? F.some(mapper(value)) : Option<B>.None; }

    public override string ToString() { return isDefined ? $"Some({value})" : "None"; }
  }

  public class Tpl<A, B> {
    public readonly A _1;
    public readonly B _2;
    public Tpl(A a, B b) { _1 = a; _2 = b; }
  }

  public class Tpl<A, B, C, D> {
    public readonly A _1;
    public readonly B _2;
    public readonly C _3;
    public readonly D _4;
    public Tpl(A a, B b, C c, D d) { _1 = a; _2 = b; _3 = c; _4 = d; }
  }

  public struct Try<A> {
    readonly A value;
    public readonly Option<Exception> exception;

    public Try(A value) { this.value = value; exception = Option<Exception>.None; }
    public Try(Exception exception) { value = default(A); this.exception = F.some(exception); }

    public void voidFold(Action<A> onValue, Action<Exception> onError) {
      if (exception.isDefined) exception.each(onError); else onValue(value);
    }
  }

  public static class F {
    public static Option<A> some<A>(A value) { return new Option<A>(value); }
    public static Option<A> none<A>() { return Option<A>.None; }
    public static Option<A> opt<A>(A value) where A : class { return value == null ? none<A>() : some(value); }
    public static Tpl<A, B> t<A, B>(A a, B b) { return new Tpl<A, B>(a, b); }
    public static Tpl<A, B, C, D> t<A, B, C, D>(A a, B b, C c, D d) { return new Tpl<A, B, C, D>(a, b, c, d); }

    public static Try<Unit> doTry(Action action) {
      try {
        action();
        return new Try<Unit>(Unit._);
      }
      catch (Exception e) { return new Try<Unit>(e); }
    }

    public static A[] arrayFill<A>(int size, Fn<int, A> fill) {
      var array = new A[size];
      for (var i = 0; i < size; i++) array[i] = fill(i);
      return array;
    }
  }
}
