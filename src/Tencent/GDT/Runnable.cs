/*
 * Lets C# subclasses act as a Java Runnable; Java's run() calls Run.
 */
using UnityEngine;

namespace Tencent.GDT
{
  abstract class Runnable : AndroidJavaProxy {
    internal Runnable() : base("java.lang.Runnable") {}

    public abstract void Run();

    public void run() { Run(); }
  }
}
