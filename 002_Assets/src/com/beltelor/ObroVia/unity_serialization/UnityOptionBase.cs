using System;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.unity_serialization {
  /// <summary>An optional value a designer sets in the inspector: a set flag and the value.</summary>
  [Serializable]
  public abstract class UnityOption<A> {
    [SerializeField] bool _isSome;
    [SerializeField] A _value;

    protected UnityOption() { }

    protected UnityOption(Option<A> value) {
      _isSome = value.isSome;
      _value = value.getOrElse(default(A));
    }

    /// <summary>The label of the value in the inspector.</summary>
    protected virtual AdvancedInspector.Description description { get; }

    public bool isSome { get => _isSome; set => _isSome = value; }
    public Option<A> value => _isSome ? F.some(_value) : F.none<A>();
  }

  /// <summary>One of two values a designer picks in the inspector: A when isA, else B.</summary>
  [Serializable]
  public abstract class UnityEither<A, B> {
    [SerializeField] bool _isA = true;
    [SerializeField] A _a;
    [SerializeField] B _b;

    /// <summary>The label of the A choice in the inspector.</summary>
    protected abstract AdvancedInspector.Description isADescription { get; }

    public Either<A, B> value => _isA ? new Either<A, B>(_a) : new Either<A, B>(_b);
  }
}
