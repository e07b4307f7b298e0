/*
 * Compares setting values, singly or as parallel arrays, with type-specific equality for ints,
 * strings and shorts.
 */
using System;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public static class TransferObjectComparator
  {
    /// <summary>
    /// Compares only up to the shorter length. Arrays such as {1, 2} and {1, 2, 3} count as equal,
    /// and either array being null throws a NullReferenceException.
    /// </summary>
    public static bool Equals(object[] to1, object[] to2)
    {
      int length = Math.Min(to1.Length, to2.Length);
      for (int i = 0; i < length; i++)
      {
        if (!Equals(to1[i], to2[i]))
          return false;
      }
      return true;
    }

    public static bool Equals(object to1, object to2)
    {
      if (to1 is int)
      {
        return object.Equals(to1, to2);
      }
      if (to1 is int?)
      {
        return object.Equals(((int?)to1).GetValueOrDefault(), ((int?)to2).GetValueOrDefault());
      }
      // If to2 is not a string, the `as` cast yields null and the result is false. The final
      // fallback treats two nulls as equal.
      if (to1 is string)
      {
        return string.Equals(to1 as string, to2 as string);
      }
      if (to1 is short)
      {
        return object.Equals(to1, to2);
      }
      if (to1 is short?)
      {
        return object.Equals(((short?)to1).GetValueOrDefault(), ((short?)to2).GetValueOrDefault());
      }
      return object.Equals(to1, to2);
    }
  }
}
