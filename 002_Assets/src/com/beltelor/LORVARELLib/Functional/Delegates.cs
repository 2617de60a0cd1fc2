/*
 * Declared in System, so the Fn (returning) and Act (void) delegates are visible wherever System
 * is imported.
 */
namespace System {
  public delegate R Fn<out R>();
  public delegate R Fn<in A, out R>(A a);
  public delegate R Fn<in A, in B, out R>(A a, B b);
  public delegate R Fn<in A, in B, in C, out R>(A a, B b, C c);
  public delegate void Act<in A>(A a);
  public delegate void Act<in A, in B>(A a, B b);
  public delegate void Act<in A, in B, in C>(A a, B b, C c);
}
