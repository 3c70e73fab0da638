using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.RadarTracker.Ptz
{
  public static class ExtensionMethods
  {
    /*
      All elements repeated which appear more than once in the list. Based on the properties defined as object
    */
    public static IEnumerable<T> GetMoreThanOnceRepeated<T>(this IEnumerable<T> extList, Func<T, object> groupProps) where T : class
    {
      // Keeps the first element of each group and returns every later duplicate, so [a, a, b, a]
      // gives [a, a].
      return extList.GroupBy(groupProps).SelectMany(z => z.Skip(1));
    }

    /*
     All elements which appear more than once in the list. Based on the properties defined as object
    */
    public static IEnumerable<T> GetAllRepeated<T>(this IEnumerable<T> extList, Func<T, object> groupProps) where T : class
    {
      // Returns every member of each duplicated group, including the first occurrence.
      return extList.GroupBy(groupProps).Where(z => z.Count() > 1).SelectMany(z => z);
    }
  }
}
