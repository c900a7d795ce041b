/*
 * Trickery only declares null locals of generic tuple and observable types; its null checks skip
 * every branch, and its last line passes a null handler to Subscribe on a null sequence.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;


public class HaXe {

  public void Trickery() {
    IEnumerable<Tuple<Action, float>> x = null;
    if (x != null) {
      var enum1 = x.GetEnumerator();
    }

    IEnumerable<Tuple<Action, int>> y = null;
    if (y != null) {
      var enum2 = y.GetEnumerator();
    }

    Tuple<Action, int>[] z = null;
    if (z != null) {
      z.CopyTo(z, 0);
    }

    IObservable<Tuple<Enemy, DamageInfo>> y1 = null;
    Action<Tuple<Enemy, DamageInfo>> onNext = null;
    y1.Subscribe(onNext);
  }
}
