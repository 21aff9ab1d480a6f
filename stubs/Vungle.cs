// Stand-in for the Vungle video ad SDK: it prints what it is asked to do; it plays no ad, grants
// nothing and reaches no network.
using System;

public static class VungleAndroid {
  public static void init (string appId) { Console.WriteLine("Vungle init " + appId); }
  public static void displayAdvert () { Console.WriteLine("Vungle video ad"); }
}
