/*
 * Rounds to a number of decimals: Round(3.14159f, 2) scales by 100, rounds 314.159 to 314, and
 * gives 3.14.
 */
using UnityEngine;

public static class Maths {

    public static float Round (float value, int digits)
     {
      float mult = Mathf.Pow(10.0f, (float)digits);
      return Mathf.Round(value * mult) / mult;
     }
}
